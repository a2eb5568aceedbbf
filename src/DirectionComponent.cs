using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Component used to indicate a direction relative to this game object.
/// </summary>
public class DirectionComponent : MonoBehaviour
{
    [Tooltip("Choose a transform to flip its Scale when the direction changes. Arrows for example")]
    public Transform _optionalTransformToFlip;
    /// <summary>
    /// Indicates whether the _optionalTransformToFlip should be flipped by default
    /// </summary>
    public bool reverseTransformDirection = false;
    /// <summary>
    /// Gets or sets the direction relative to this game object
    /// </summary>
    public Vector2 direction
    {
        get => _direction;
        set
        {
            _direction = value;

            // Listeners run before the flip below, so they see the new direction while the scale
            // still reflects the previous one.
            onDirectionChanged?.Invoke(_direction);

            // Only the sign of x matters: zero or negative x, including the default Vector2.up,
            // takes the negative branch.
            if (_direction.x > 0)
            {
                // Mathf.Abs keeps the authored scale magnitude, so only the sign changes, e.g. 2
                // becomes -2 and stays -2 on repeat sets.
                if (_optionalTransformToFlip != null)
                    _optionalTransformToFlip.localScale = new Vector3((reverseTransformDirection ? -1 : 1) * Mathf.Abs(_optionalTransformToFlip.localScale.x), _optionalTransformToFlip.localScale.y, _optionalTransformToFlip.localScale.z);

                onHorizontalPositive.Invoke();
            }
            else
            {
                if (_optionalTransformToFlip != null)
                    _optionalTransformToFlip.localScale = new Vector3((reverseTransformDirection ? 1 : -1) * Mathf.Abs(_optionalTransformToFlip.localScale.x), _optionalTransformToFlip.localScale.y, _optionalTransformToFlip.localScale.z);

                onHorizontalNegative.Invoke();
            }
        }
    }
    public UnityEvent onHorizontalPositive;
    public UnityEvent onHorizontalNegative;

    public UnityEventVector2 onDirectionChanged;

    /// <summary>
    /// Initial value is set without the setter, so no flip or event happens until direction is
    /// first assigned.
    /// </summary>
    private Vector2 _direction = Vector2.up;
}
