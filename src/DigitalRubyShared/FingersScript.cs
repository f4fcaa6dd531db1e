using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace DigitalRubyShared
{
	/// <summary>
	/// Gesture recognizer states
	/// </summary>
	public enum GestureRecognizerState
	{
		/// <summary>
		/// Possible
		/// </summary>
		Possible = 1,

		/// <summary>
		/// Began
		/// </summary>
		Began = 2,

		/// <summary>
		/// Executing
		/// </summary>
		Executing = 4,

		/// <summary>
		/// Ended
		/// </summary>
		Ended = 8,

		/// <summary>
		/// End pending
		/// </summary>
		EndPending = 16,

		/// <summary>
		/// Failed
		/// </summary>
		Failed = 32
	}

	/// <summary>
	/// Gesture recognizer state updated
	/// </summary>
	/// <param name="gesture">Gesture</param>
	public delegate void GestureRecognizerStateUpdatedDelegate(GestureRecognizer gesture);

	/// <summary>
	/// Gesture recognizer updated
	/// </summary>
	/// <param name="gesture">Gesture</param>
	/// <param name="touches">Touches</param>
	public delegate void GestureRecognizerUpdated(GestureRecognizer gesture, ICollection<GestureTouch> touches);

	/// <summary>
	/// Touch phases
	/// </summary>
	public enum TouchPhase
	{
		/// <summary>
		/// Unknown
		/// </summary>
		Unknown,

		/// <summary>
		/// Began
		/// </summary>
		Began,

		/// <summary>
		/// Stationary
		/// </summary>
		Stationary,

		/// <summary>
		/// Moved
		/// </summary>
		Moved,

		/// <summary>
		/// Ended
		/// </summary>
		Ended,

		/// <summary>
		/// Cancelled
		/// </summary>
		Cancelled
	}
}
