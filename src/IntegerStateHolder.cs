/// <summary>
/// Two plain integer slots; GetKind always reports 4 whatever the slots hold.
/// </summary>
internal sealed class IntegerStateHolder : ByteProvider {
    private int _firstValue;
    private int _secondValue;

    public int GetFirstValue() {
        return _firstValue;
    }

    public void SetFirstValue(int value) {
        _firstValue = value;
    }

    public int GetSecondValue() {
        return _secondValue;
    }

    public void SetSecondValue(int value) {
        _secondValue = value;
    }

    public override byte GetKind() {
        return 4;
    }
}
