/*
 * Holds the data for one execution: an instance name, an optional target context, an optional
 * event name and named Variant arguments. Each constructor creates a new empty Arguments
 * dictionary, and the other values can only be set through the constructors.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExecutionContext
{
	public ExecutionContext() {
		Arguments = new Dictionary<string, Variant> ();
	}

	public ExecutionContext(string instance) {
		this.Instance = instance;
		Arguments = new Dictionary<string, Variant> ();
	}
	
	public ExecutionContext(string instance, IContext target) {
		this.Instance = instance;
		this.Target = target;
		Arguments = new Dictionary<string, Variant> ();
	}

	public ExecutionContext(string instance, IContext target, string @event) {
		this.Instance = instance;
		this.Target = target;
		this.Event = @event;
		Arguments = new Dictionary<string, Variant> ();
	}

	public string Event {
		get;
		private set;
	}

	public string Instance {
		get;
		private set;
	}
	
	/// <summary>
	/// The setter is private, but callers can still add and change entries in the dictionary
	/// itself.
	/// </summary>
	public IDictionary<string, Variant> Arguments {
		get;
		private set;
	}

	public IContext Target {
		get;
		private set;
	}
}
