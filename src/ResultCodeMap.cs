using System;

internal sealed class ResultCodeMap : ComponentBase {
  public ResultCode result;
  public ComponentBase retry;
  public ComponentBase fallback;

  /// <summary>
  /// Maps result text to a ResultCode by exact, case-sensitive comparison against resolved strings,
  /// checked in order; the first match wins. Any unmatched text, including null, throws
  /// ArgumentOutOfRangeException with the text appended to the message.
  /// </summary>
  public static ResultCode ParseResultCode(string text) {
    if (text == StringResolver.GetString(-997466115)) {
      return ResultCode.Code0;
    }
    if (text == StringResolver.GetString(-997466123)) {
      return ResultCode.Code1;
    }
    if (text == StringResolver.GetString(-997466132)) {
      return ResultCode.Code2;
    }
    if (text == StringResolver.GetString(-997466137)) {
      return ResultCode.Code3;
    }
    if (text == StringResolver.GetString(-997466146)) {
      return ResultCode.Code4;
    }
    if (text == StringResolver.GetString(-997466167)) {
      return ResultCode.Code5;
    }
    if (text == StringResolver.GetString(-997466176)) {
      return ResultCode.Code6;
    }
    if (text == StringResolver.GetString(-997466181)) {
      return ResultCode.Code7;
    }
    if (text == StringResolver.GetString(-997466190)) {
      return ResultCode.Code8;
    }
    if (text == StringResolver.GetString(-997466195)) {
      return ResultCode.Code9;
    }
    if (text == StringResolver.GetString(-997466201)) {
      return ResultCode.Code10;
    }
    if (text == StringResolver.GetString(-997466223)) {
      return ResultCode.Code11;
    }
    throw new ArgumentOutOfRangeException(StringResolver.GetString(-997466230) + text);
  }
}
