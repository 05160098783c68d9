/*
 * Holds a cell's value, label, flag and formula as mutable public fields.
 */
using GalaSoft.MvvmLight.Messaging;

  internal sealed class ValueCell : ComponentBase, INamed {
    public object Value;
    public string Label;
    public bool IsFlagged;
    public FormulaValue Expression;

    public string GetValueText() {
      // Calls ToString directly, so a null Value throws NullReferenceException.
      return Value.ToString();
    }
  }
