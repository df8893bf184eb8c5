using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Carries the data a notification was posted with.
/// </summary>
public class Notification {
	public Hashtable data;
	
	public Notification(Hashtable data){
		this.data = data;
	}
}

/// <summary>
/// Hands each posted notification to every handler registered under its name, in the order they
/// were registered.
/// </summary>
public class NotificationCenter {
	public static readonly NotificationCenter defaultCenter = new NotificationCenter();
	
	private readonly Dictionary<string, Action<Notification>> observers = new Dictionary<string, Action<Notification>>();
	
	public void RegisterObserver(string name, Action<Notification> handler){
		Action<Notification> handlers;
		observers.TryGetValue(name, out handlers);
		observers[name] = handlers + handler;
	}
	
	public void RemoveObserver(string name, Action<Notification> handler){
		Action<Notification> handlers;
		if(observers.TryGetValue(name, out handlers))
			observers[name] = handlers - handler;
	}
	
	public void PostNotification(object sender, string name, Hashtable data){
		Action<Notification> handlers;
		if(observers.TryGetValue(name, out handlers) && handlers != null)
			handlers(new Notification(data));
	}
}
