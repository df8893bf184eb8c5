/*
 * Records WASD or arrow-key moves with their times and replays them later, driven by on-screen
 * buttons. While recording, Update posts a move notification each frame a key is held. The shared
 * NotificationCenter delivers it both to Controls, which moves the object, and to RecordMove,
 * which stores it with its time since recording began. Playback reposts the stored moves as their
 * times come due, so Controls repeats the path. Stopping, or reaching the end of playback, snaps
 * the object back through Controls.Reset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ControllerInput : MonoBehaviour {
	private enum InputState { Recording, Playing, None };
	private InputState inputState = InputState.None;
	
	/// <summary>
	/// startTime marks when recording began and startPlayback when playback began; stored times and
	/// playback checks are both measured from these.
	/// </summary>
	private float startTime, startPlayback;
	/// <summary>
	/// Index of the next recorded entry to post during playback.
	/// </summary>
	private int playbackIndex;
	
	private struct InputData {
		public float time;
		public Controls.MoveDirection dir;
		
		public InputData(float time, Controls.MoveDirection dir){
			this.time = time;
			this.dir = dir;
		}
	}
	private List<InputData> inputData;
	/// <summary>
	/// True only while RecordMove is registered, so OnDisable removes it just once and not after
	/// Stop Recording has already done so.
	/// </summary>
	private bool removeOnDisable;
	
	void OnDisable(){
		if(removeOnDisable)
			NotificationCenter.defaultCenter.RemoveObserver(Controls.MoveNotification, RecordMove);	
		
		inputState = InputState.None;
	}
	
	void OnGUI(){
		GUILayout.TextArea("In record mode, use WASD or the arrow keys to move. Once input data is recorded, you can playback the data.");
		
		switch(inputState){
		case InputState.None:
			if(GUILayout.Button("Start Recording")){
				inputState = InputState.Recording;
				NotificationCenter.defaultCenter.RegisterObserver(Controls.MoveNotification, RecordMove);
				removeOnDisable = true;
				// Starting a new recording discards the previous take; Playback is offered only
				// once at least one move has been captured.
				inputData.Clear();
				startTime = Time.time;
			}
			if(inputData.Count > 0){
				if(GUILayout.Button("Playback")){
					inputState = InputState.Playing;
					startPlayback = Time.time;
					playbackIndex = 0;
				}	
			}
			break;
		case InputState.Recording:
			if(GUILayout.Button("Stop Recording")){
				inputState = InputState.None;
				NotificationCenter.defaultCenter.RemoveObserver(Controls.MoveNotification, RecordMove);
				removeOnDisable = false;
				// Instance is null when no Controls exists in the scene, so the reset is skipped
				// then.
				if(Controls.Instance)
					Controls.Instance.Reset();
			}
			break;
		case InputState.Playing:
			if(GUILayout.Button("Stop Playback")){
				inputState = InputState.None;
				if(Controls.Instance)
					Controls.Instance.Reset();
			}
			break;
		}
	}
	
	void Start () {
		inputData = new List<InputData>();
	}
	
	void Update () {
		switch (inputState){
		case InputState.None:
			break;
		case InputState.Recording:
			if(Input.GetKey(KeyCode.W) || Input.GetKeyDown(KeyCode.W) || Input.GetKey(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.UpArrow)){
				Hashtable ht = new Hashtable();
				ht.Add(Controls.MoveDirectionKey, Controls.MoveDirection.Forward);
				NotificationCenter.defaultCenter.PostNotification(this, Controls.MoveNotification, ht);
			}
			if(Input.GetKey(KeyCode.S) || Input.GetKeyDown(KeyCode.S) || Input.GetKey(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.DownArrow)){
				Hashtable ht = new Hashtable();
				ht.Add(Controls.MoveDirectionKey, Controls.MoveDirection.Backward);
				NotificationCenter.defaultCenter.PostNotification(this, Controls.MoveNotification, ht);
			}
			if(Input.GetKey(KeyCode.A) || Input.GetKeyDown(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.LeftArrow)){
				Hashtable ht = new Hashtable();
				ht.Add(Controls.MoveDirectionKey, Controls.MoveDirection.Left);
				NotificationCenter.defaultCenter.PostNotification(this, Controls.MoveNotification, ht);
			}
			if(Input.GetKey(KeyCode.D) || Input.GetKeyDown(KeyCode.D) || Input.GetKey(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.RightArrow)){
				Hashtable ht = new Hashtable();
				ht.Add(Controls.MoveDirectionKey, Controls.MoveDirection.Right);
				NotificationCenter.defaultCenter.PostNotification(this, Controls.MoveNotification, ht);
			}
			break;
		case InputState.Playing:
			// Elapsed playback time, compared against entry times stored relative to startTime.
			float currentTime = Time.time - startPlayback;
			bool continuePlayback = true;
			
			// Posts every entry already due within one frame: entries recorded at 0.00, 0.02 and
			// 0.05 s, seen at 0.03 s, send the first two and wait on the third until a later
			// frame.
			while(continuePlayback){
				if(inputData == null || playbackIndex >= inputData.Count){
					// Once every entry has been posted, playback ends by itself and the object
					// returns to its start position.
					inputState = InputState.None;
					if(Controls.Instance)
						Controls.Instance.Reset();
					continuePlayback = false;
				}
				else if(currentTime > inputData[playbackIndex].time || Mathf.Approximately(currentTime, inputData[playbackIndex].time)){
					Hashtable ht = new Hashtable();
					ht.Add(Controls.MoveDirectionKey, inputData[playbackIndex].dir);
					NotificationCenter.defaultCenter.PostNotification(this, Controls.MoveNotification, ht);
					playbackIndex++;
				}
				else{
					continuePlayback = false;
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Stores each posted move with its time since startTime; a notification without a direction is
	/// logged and not stored.
	/// </summary>
	private void RecordMove(Notification n){
		if(n.data.ContainsKey(Controls.MoveDirectionKey)){
			Controls.MoveDirection moveDirection = (Controls.MoveDirection)n.data[Controls.MoveDirectionKey];
			float time = Time.time - startTime;
			inputData.Add(new InputData(time, moveDirection));
		}
		else{
			Debug.LogError("Notification had no move data.");
		}
	}
}
