using System;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace DigitalRubyShared
{
	/// <summary>
	/// Joystick or D-Pad buttons mask enum
	/// </summary>
	[System.Flags]
	public enum FingersDPadItem
	{
		/// <summary>
		/// No item
		/// </summary>
		None = 0x0,

		/// <summary>
		/// Up
		/// </summary>
		Up = 0x1,

		/// <summary>
		/// Right
		/// </summary>
		Right = 0x2,

		/// <summary>
		/// Down
		/// </summary>
		Down = 0x4,

		/// <summary>
		/// Left
		/// </summary>
		Left = 0x8,

		/// <summary>
		/// Center (if the joystick or D-pad has a center button)
		/// </summary>
		Center = 0x10
	}

	/// <summary>
	/// How a joystick may start
	/// </summary>
	public enum JoystickStartMode
	{
		/// <summary>
		/// Must start inside
		/// </summary>
		MustStartInside,

		/// <summary>
		/// Move to pan start
		/// </summary>
		MoveToPanStart,

		/// <summary>
		/// Pan inside or pan moves inside
		/// </summary>
		PanInsideOrPanMovesInside
	}

}
