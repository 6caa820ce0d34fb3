/*
 * Reads and writes named values on the owner object through reflection, converting to and from
 * Variant. A name without a dot names a public property of the owner. In a name such as
 * "stats.hp", the part before the first dot names a property, and the rest is either a key into
 * that property when it is a dictionary, or is passed on to it when it is a nested IContext.
 * Longer paths therefore resolve one segment per level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class Context : IContext {

	/// <summary>
	/// Stored as object because only its runtime type and properties are used, through reflection.
	/// </summary>
	private object _owner;
	
	public Context(IContext owner) {
		_owner = owner;
	}
	
	public Variant getVariable(string varName) {
		object obj = null;
		int dotIdx = varName.IndexOf('.');
		if(dotIdx == -1) {
			PropertyInfo pInfo = _owner.GetType().GetProperty(varName);
			if(pInfo != null)
			obj = pInfo.GetValue(_owner, null);
		}
		else {
			string memberName = varName.Substring(0, dotIdx);
			varName = varName.Substring(dotIdx + 1);
			PropertyInfo pInfo = _owner.GetType().GetProperty(memberName);
			if(pInfo == null) {
				Debug.LogError(memberName + " property not found.");
			}
			if(typeof(IDictionary).IsAssignableFrom(pInfo.PropertyType)) {
				IDictionary dict = pInfo.GetValue(_owner, null) as IDictionary;
				if(dict != null) {
					obj = dict[varName];
				}
			}
			else {
				var nestedCtx = pInfo.GetValue(_owner, null) as IContext;
				return nestedCtx.getVariable(varName);
			}
		}
		
		// A missing property, a null dictionary, an absent key or a null value all end here with a
		// log entry and a null result.
		if(obj == null) {
			Debug.Log(this + " value:" + obj + " varName:" + varName + " owner:" + _owner);
			return null;
		}
		
		// Only int, long, float and string values convert. A long becomes a float Variant, so
		// large values lose precision, and any other type yields null.
		if(obj.GetType() == typeof(int))
			return new Variant((int)obj);
		else if(obj.GetType() == typeof(long))
			return new Variant((float)(long)obj);
		else if(obj.GetType() == typeof(float))
			return new Variant((float)obj);
		else if(obj.GetType() == typeof(string))
			return new Variant((string)obj);
		else
			return null;
	}
	
	public void setVariable(string varName, Variant value) {
		int idx = varName.IndexOf('.');
		if(idx == -1) {
			PropertyInfo pInfo = _owner.GetType().GetProperty(varName);
			// Only int, float and string properties are assigned; a property of any other type is
			// left unchanged.
			if(pInfo.PropertyType == typeof(int)) {
				pInfo.SetValue(_owner, value.AsInt, null);
			}
			else if(pInfo.PropertyType == typeof(float)) {
				pInfo.SetValue(_owner, value.AsFloat, null);
			}
			else if(pInfo.PropertyType == typeof(string)) {
				pInfo.SetValue(_owner, value.AsString, null);
			}
		}
		else {
			string memberName = varName.Substring(0, idx);
			varName = varName.Substring(idx + 1);
			PropertyInfo pInfo = _owner.GetType().GetProperty(memberName);
			if(typeof(IDictionary).IsAssignableFrom(pInfo.PropertyType)) {
				IDictionary dict = pInfo.GetValue(_owner, null) as IDictionary;
				// The dictionary's value type is its second generic argument, such as int for
				// Dictionary<string, int>. Values of any other type are not written.
				if(pInfo.PropertyType.GetGenericArguments()[1] == typeof(int)) {
					dict[varName] = value.AsInt;
				}
				else if(pInfo.PropertyType.GetGenericArguments()[1] == typeof(float)) {
					dict[varName] = value.AsFloat;
				}
				else if(pInfo.PropertyType.GetGenericArguments()[1] == typeof(string)) {
					dict[varName] = value.AsString;
				}
			}
			else {
				var nestedCtx = pInfo.GetValue(_owner, null) as IContext;
				nestedCtx.setVariable(varName, value);
			}
		}
	}
}
