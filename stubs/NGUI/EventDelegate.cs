// Stand-in for NGUI: EventDelegate, a call kept in a list (a button's onClick, a popup's onChange): a delegate, or a method of a behaviour by name with its parameters.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>The value handed to one parameter of the method.</summary>
	[Serializable]
	public class Parameter
	{
		public object value;
	}

	readonly Callback m_Callback;
	readonly MonoBehaviour m_Target;
	readonly MethodInfo m_Method;
	readonly Parameter[] m_Parameters;

	public EventDelegate(Callback call)
	{
		m_Callback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		m_Target = target;
		for (Type t = target.GetType(); t != null && m_Method == null; t = t.BaseType)
			m_Method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
		if (m_Method == null)
		{
			Debug.LogError("Could not find method '" + methodName + "' on " + target.GetType());
			return;
		}
		ParameterInfo[] infos = m_Method.GetParameters();
		m_Parameters = new Parameter[infos.Length];
		for (int i = 0; i < infos.Length; i++)
			m_Parameters[i] = new Parameter();
	}

	public Parameter[] parameters
	{
		get { return m_Parameters; }
	}

	/// <summary>Calls the delegate, or the method on its behaviour while that still exists. False when there is nothing to call.</summary>
	public bool Execute()
	{
		if (m_Callback != null)
		{
			if (m_Callback.Target is UnityEngine.Object owner && !owner)
				return false;
			m_Callback();
			return true;
		}
		if (m_Method == null || !m_Target)
			return false;
		object[] arguments = new object[m_Parameters.Length];
		for (int i = 0; i < arguments.Length; i++)
			arguments[i] = m_Parameters[i].value;
		try
		{
			m_Method.Invoke(m_Target, arguments);
		}
		catch (TargetInvocationException e)
		{
			Debug.LogException(e.InnerException);
		}
		return true;
	}

	bool Calls(Callback callback)
	{
		return m_Callback != null && m_Callback.Equals(callback);
	}

	/// <summary>Runs every delegate of the list, in order.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		for (int i = 0; i < list.Count; i++)
			if (list[i] != null)
				list[i].Execute();
	}

	/// <summary>Adds the callback to the list unless it is there already.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		foreach (EventDelegate del in list)
			if (del != null && del.Calls(callback))
				return del;
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		return list.RemoveAll(del => del != null && del.Calls(callback)) > 0;
	}

	/// <summary>Makes the delegate the only one of the list.</summary>
	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		list.Clear();
		list.Add(del);
	}
}
