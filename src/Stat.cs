/*
 * Numeric stat whose final value is the base value times a multiplier plus an additive bonus, or 0
 * while nullified. Every setter recalculates at once and raises onStatChanged with the new value.
 * onStatIncreased is raised with the gain only when the value rises from a nonzero previous value.
 */
using UnityEngine;
using UnityEngine.Events;


public class Stat : MonoBehaviour
{
  // get and set all the props

  public float finalValue
  {
    get; private set;
  }

  [SerializeField] private float _baseValue;
  public float baseValue
  {
    get { return _baseValue; }
    set
    { 
      _baseValue = value;
      RecalculateFinalValue();
    }
  } 

  /// <summary>
  /// The multiplier starts at 1, so a fresh stat equals its base value plus its additive bonus.
  /// </summary>
  private float _multiplierBonus = 1f;
  public float additiveBonus
  {
    get { return _additiveBonus; }
    set
    { 
      _additiveBonus = value;
      RecalculateFinalValue();
    }
  } 
  public float multiplierBonus
  {
    get { return _multiplierBonus; }
    set
    { 
      _multiplierBonus = value;
      RecalculateFinalValue();
    }
  }

  private bool _nullify = false;
  public bool nullify { 
    get { return _nullify; }
    set 
    { 
      _nullify = value; 
      RecalculateFinalValue();
      // The nullify events fire after the recalculation, on every assignment, even when the flag
      // does not change.
      if (value)
        onStatNullified?.Invoke();
      else
        onStatUnnullified?.Invoke();
    }
  }

  public UnityEventFloat onStatChanged;
  public UnityEventFloat onStatIncreased;
  public UnityEvent onStatNullified;
  public UnityEvent onStatUnnullified;

  private float _additiveBonus = 0;
  
  // used to fire off onStatIncreased
  private float _lastFinalValue;
  private void Awake()
  {
    // Computes the initial value from serialized data; finalValue is 0 before this, so no increase
    // event fires here.
    RecalculateFinalValue();
  }

  [SerializeField] private float _finalValue;
  [ContextMenu("Recalculate final value")]
  public void RecalculateFinalValue()
  {
    _lastFinalValue = finalValue;

    if(nullify)
    {
      finalValue = 0f;
    } 
    else 
    {
      // For example, base 10 with multiplier 1.5 and additive bonus 2 gives 17.
      finalValue = (baseValue * multiplierBonus) + additiveBonus;
    }

    onStatChanged?.Invoke(finalValue);

    // A rise from 0, including the first recalculation after un-nullifying, raises no increase
    // event; a rise from 17 to 20 reports 3.
    if(_lastFinalValue != 0f && finalValue > _lastFinalValue)
    {
      // Stat increased
      onStatIncreased?.Invoke(finalValue - _lastFinalValue);
    }
  }

  [ContextMenu("Print final value")]
  public void PrintFinalValue()
  {
    Debug.Log(gameObject.name + " stat value: " + finalValue.ToString());
  }

  
}
