// Stand-in for Fingers' gesture types (DigitalRubyShared; only the types src names; not the library's code).
// Built into the Game assembly, next to the states, directions and delegates that src/DigitalRubyShared holds.
using UnityEngine;

namespace DigitalRubyShared
{
    public struct GestureTouch { }

    public class GestureRecognizer { }

    public class SwipeGestureRecognizerComponentScript : MonoBehaviour { }
}
