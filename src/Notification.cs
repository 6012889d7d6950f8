/*
 * Notes passed through NotificationCenter. The base note carries a type and an optional userInfo
 * object. The three subclasses each add one typed value and leave userInfo null.
 */
using UnityEngine;

public class Notification
{
	public NotificationType type;
	public object userInfo;

	public Notification(NotificationType type)
	{
		this.type = type;
	}

	public Notification(NotificationType type, object userInfo)
	{
		this.type = type;
		this.userInfo = userInfo;
	}
}

public class BoolNotification : Notification
{
	public bool varBool;

	public BoolNotification(NotificationType type, bool value) : base(type)
	{
		varBool = value;
	}
}

public class FloatNotification : Notification
{
	public float varFloat;

	public FloatNotification(NotificationType type, float value) : base(type)
	{
		varFloat = value;
	}
}

public class Vector3Notification : Notification
{
	public Vector3 varVector3;

	public Vector3Notification(NotificationType type, Vector3 value) : base(type)
	{
		varVector3 = value;
	}
}
