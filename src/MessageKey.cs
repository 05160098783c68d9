using System;
using System.Collections.Generic;
using System.Linq;

public sealed class MessageKey : IEqualityComparer<MessageKey>, IComparable<MessageKey>
{
    private readonly UniqueKey messageGroup;
    private readonly string[] symbols;
    private readonly Views.ReloadRequestType messageType;
    private bool isHashed;

    public MessageKey(UniqueKey messageGroup, Views.ReloadRequestType messageType, string[] symbols)
    {
        this.messageGroup = messageGroup;
        this.symbols = symbols;
        this.messageType = messageType;
        SetIsHashed(true);
    }

    public UniqueKey GetMessageGroup()
    {
        return messageGroup;
    }

    public string[] GetSymbols()
    {
        return symbols;
    }

    public Views.ReloadRequestType MessageType
    {
        get
        {
            return messageType;
        }
    }

    public bool HasNoMessageGroup()
    {
        return (object)GetMessageGroup() == null;
    }

    public bool GetIsHashed()
    {
        return isHashed;
    }

    public void SetIsHashed(bool value)
    {
        isHashed = value;
    }

    /// <summary>
    /// This uses the same three parts as AreEqual: message type, symbols and group. So equal keys
    /// hash equally. Symbols are joined without a separator, so {"AB","C"} and {"A","BC"} hash the
    /// same, but they still compare unequal.
    /// </summary>
    public override int GetHashCode()
    {
        int typeHash = MessageType.GetHashCode();
        int symbolsHash = GetSymbols().Length != 0 ? string.Concat(GetSymbols()).GetHashCode() : 0;
        UniqueKey group = GetMessageGroup();
        // A null message group contributes 0 instead of calling GetHashCode on null.
        return HashCombiner.Combine(typeHash, symbolsHash, FunctionalExtensions.MapOrDefault<UniqueKey, int>(group, key => key.GetHashCode(), 0));
    }

    private static bool AreEqual(MessageKey first, MessageKey second)
    {
        if ((object)first == (object)second)
        {
            return true;
        }
        if ((object)first == null || (object)second == null)
        {
            return false;
        }
        // Symbols are compared in order. The same symbols in a different order make keys unequal.
        // The group is compared with UniqueKey's != operator.
        if (first.MessageType != second.MessageType || first.GetSymbols().Count() != second.GetSymbols().Count() || first.GetMessageGroup() != second.GetMessageGroup())
        {
            return false;
        }
        for (int i = 0; i < first.GetSymbols().Count(); i++)
        {
            if (first.GetSymbols()[i] != second.GetSymbols()[i])
            {
                return false;
            }
        }
        return true;
    }

    public override bool Equals(object obj)
    {
        // The exact type check keeps Equals symmetric. MessageKey is sealed, so this matches only
        // MessageKey instances.
        if (obj != null && GetType() == obj.GetType())
        {
            MessageKey other = (MessageKey)obj;
            return AreEqual(this, other);
        }
        return false;
    }

    public static bool operator ==(MessageKey first, MessageKey second)
    {
        return AreEqual(first, second);
    }

    public static bool operator !=(MessageKey first, MessageKey second)
    {
        return !AreEqual(first, second);
    }

    /// <summary>
    /// This orders keys by message type and then by the joined symbols. The message group is
    /// ignored, so keys that differ only by group compare as 0 while Equals returns false. A null
    /// other sorts first.
    /// </summary>
    public int CompareTo(MessageKey other)
    {
        if ((object)other == null)
        {
            return 1;
        }
        if (MessageType < other.MessageType)
        {
            return -1;
        }
        if (MessageType > other.MessageType)
        {
            return 1;
        }
        string ownSymbols = string.Join(string.Empty, GetSymbols());
        string otherSymbols = string.Join(string.Empty, other.GetSymbols());
        return ownSymbols.CompareTo(otherSymbols);
    }

    public bool Equals(MessageKey first, MessageKey second)
    {
        return AreEqual(first, second);
    }

    public int GetHashCode(MessageKey key)
    {
        if ((object)key == null)
        {
            return 0;
        }
        return key.GetHashCode();
    }
}
