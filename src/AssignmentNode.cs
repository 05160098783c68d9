/*
 * Holds one assignment as an operator kind with target and value nodes, and turns operator text
 * into one of twelve operator kinds.
 */
using System;

internal sealed class AssignmentNode : ComponentBase {
  public AssignmentOperatorKind Operator;
  /// <summary>
  /// Target and Value are ComponentBase nodes, and AssignmentNode is itself a ComponentBase, so
  /// either side can hold a nested assignment.
  /// </summary>
  public ComponentBase Target;
  public ComponentBase Value;

  /// <summary>
  /// Maps result text to an AssignmentOperatorKind by exact, case-sensitive comparison against resolved strings,
  /// checked in order; the first match wins. Any unmatched text, including null, throws
  /// ArgumentOutOfRangeException with the text appended to the message.
  /// </summary>
  public static AssignmentOperatorKind ParseResultCode(string text) {
    // Every comparison resolves its string again on each call, so text that matches later in the
    // chain costs more lookups.
    if (text == StringResolver.GetString(-997466115)) {
      return AssignmentOperatorKind.Assign;
    }
    if (text == StringResolver.GetString(-997466123)) {
      return AssignmentOperatorKind.AddAssign;
    }
    if (text == StringResolver.GetString(-997466132)) {
      return AssignmentOperatorKind.SubtractAssign;
    }
    if (text == StringResolver.GetString(-997466137)) {
      return AssignmentOperatorKind.MultiplyAssign;
    }
    if (text == StringResolver.GetString(-997466146)) {
      return AssignmentOperatorKind.DivideAssign;
    }
    if (text == StringResolver.GetString(-997466167)) {
      return AssignmentOperatorKind.ModuloAssign;
    }
    if (text == StringResolver.GetString(-997466176)) {
      return AssignmentOperatorKind.BitwiseAndAssign;
    }
    if (text == StringResolver.GetString(-997466181)) {
      return AssignmentOperatorKind.BitwiseOrAssign;
    }
    if (text == StringResolver.GetString(-997466190)) {
      return AssignmentOperatorKind.BitwiseXorAssign;
    }
    if (text == StringResolver.GetString(-997466195)) {
      return AssignmentOperatorKind.LeftShiftAssign;
    }
    if (text == StringResolver.GetString(-997466201)) {
      return AssignmentOperatorKind.RightShiftAssign;
    }
    if (text == StringResolver.GetString(-997466223)) {
      return AssignmentOperatorKind.UnsignedRightShiftAssign;
    }
    // String concatenation treats a null text as empty, so for null input the message is only the
    // resolved prefix.
    throw new ArgumentOutOfRangeException(StringResolver.GetString(-997466230) + text);
  }
}
