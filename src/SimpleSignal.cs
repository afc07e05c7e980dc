using System;
using UnityEngine;

using Object = UnityEngine.Object;


/// <summary>
/// Example handlers. SendMessage reaches these private methods by name.
/// </summary>
public class Door : MonoBehaviour
{
	[Signal]
	void Open (MyButton button)
	{
		Debug.Log ("Opening door...");
	}
	
	[Signal]
	void Close (MyButton button)
	{
		Debug.Log ("Closing door...");
	}
}

public class MyButton : MonoBehaviour, UnityEngine.EventSystems.IPointerUpHandler
{
	/// <summary>
	/// argType is set to MyButton's full name so that Invoke(this) passes the type check.
	/// </summary>
	public Signal onPress = new Signal(typeof(MyButton));
	
	#region UnityEngine.EventSystems.IPointerUpHandler implementation
	public void OnPointerUp (UnityEngine.EventSystems.PointerEventData data)
	{
		Debug.Log("3 DV OnPointerUp");
		onPress.Invoke(this);
	}
	#endregion
}

/// <summary>
/// Signal to which methods can bind.
/// The advantage is that you can bind to the signal in the inspector.
/// </summary>
[System.Serializable]
public class Signal
{
	public GameObject target;
	public string method;
	public string argType;

	public Signal ()
	{
	}

	// Some signals use data. It is possible to set the signal data type.
	public Signal (Type argType)
	{
		this.argType = argType.FullName;
	}

	// Sends the message to the bound signal handler method
	public void Invoke ()
	{
		// A signal with no target or an empty method name does nothing.
		if (target != null && !string.IsNullOrEmpty(method))
		{
			target.SendMessage(method);
		}
	}

	/// <summary>
	/// Sends the value to the bound signal handler method
	/// </summary>
	public void Invoke (object value)
	{
		if (argType != null)
		{
			if (target != null && !string.IsNullOrEmpty(method))
			{
				// The type must match exactly by full name, so an instance of a subclass is
				// rejected.
				if (argType.Equals(value.GetType().FullName))
				{
					target.SendMessage(method, value);
				}
				else
				{
					// Warning: signal sent does not match expected method parameter type.
					Debug.LogError("Incorrect parameter type, expected [" + argType + "], got [" + value.GetType().FullName + "].");
				}
			}
		}
		else
		{
			// Without argType the value is dropped and the handler is called with no argument.
			Invoke();
		}
	}
}

/// <summary>
/// Annotates signal handlers.
/// </summary>
public class SignalAttribute : Attribute
{
	public string name;

	public SignalAttribute ()
	{
	}
	// content can be a name which will be used to bind signal to handlers by name
	public SignalAttribute (string name)
	{
		this.name = name;
	}
}
