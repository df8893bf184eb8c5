/*
 * Moves its object in the XZ plane in response to move notifications and can snap it back to where
 * it stood at Start. Other code reaches it through the cached Instance lookup and sends moves
 * through the shared NotificationCenter.
 */
using UnityEngine;

public class Controls : MonoBehaviour
{
	public static string MoveNotification = "MoveNotification";
	public static string MoveDirectionKey = "MoveDirection";
	
	public enum MoveDirection
	{
		Forward,
		Backward,
		Left,
		Right
	};

	private Vector3 _startingPosition;
	public float MoveSpeed = 0.05f;
	
	private static Controls _mControls;
	public static Controls Instance
	{
		get
		{
			// A destroyed cached object tests false, so the scene is searched again; null comes
			// back if none exists.
			if(_mControls)
				return _mControls;
			_mControls = (Controls)FindObjectOfType(typeof(Controls));
			return _mControls;
		}
	}
	
	public void Reset()
	{
		transform.position = _startingPosition;
	}

	// Use this for initialization
	void Start ()
	{
		_startingPosition = transform.position;
		NotificationCenter.defaultCenter.RegisterObserver(MoveNotification, HandleMove);
	}
	
	void OnDestroy ()
	{
		NotificationCenter.defaultCenter.RemoveObserver(MoveNotification, HandleMove);
	}
	
	void HandleMove(Notification n)
	{
		if(n.data.ContainsKey(MoveDirectionKey))
		{
			MoveDirection moveDirection = (MoveDirection)n.data[MoveDirectionKey];
			// Each notification shifts one MoveSpeed step: with the default 0.05, twenty Forward
			// posts move the object 1 unit along +z.
			Vector3 v = transform.position;
			switch(moveDirection)
			{
				case MoveDirection.Forward:
					v.z += MoveSpeed;
					break;
				case MoveDirection.Backward:
					v.z -= MoveSpeed;
					break;
				case MoveDirection.Left:
					v.x -= MoveSpeed;
					break;
				case MoveDirection.Right:
					v.x += MoveSpeed;
					break;
			}
			transform.position = v;
		}
		else
		{
			Debug.LogError("Notification had no move data.");
		}
	}
}
