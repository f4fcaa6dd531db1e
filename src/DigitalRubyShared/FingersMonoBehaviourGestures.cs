using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

using System.Runtime.CompilerServices;

namespace DigitalRubyShared
{
	/// <summary>
	/// Swap direction on which a swipe gesture must travel
	/// </summary>
	public enum SwipeGestureRecognizerDirection
	{
		/// <summary>
		/// Left
		/// </summary>
		Left,

		/// <summary>
		/// Right
		/// </summary>
		Right,

		/// <summary>
		/// Down
		/// </summary>
		Down,

		/// <summary>
		/// Up
		/// </summary>
		Up,
		
		/// <summary>
		/// Any
		/// </summary>
		Any
	}

	/// <summary>
	/// When a swipe gesture ends
	/// </summary>
	public enum SwipeGestureRecognizerEndMode
	{
		/// <summary>
		/// End immediately
		/// </summary>
		EndImmediately,

		/// <summary>
		/// End continuously
		/// </summary>
		EndContinusously,

		/// <summary>
		/// End when the touch ends
		/// </summary>
		EndWhenTouchEnds
	}
}
