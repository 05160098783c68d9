/*
 * Declares an empty, serializable subclass of BaseApplicationException that adds no members.
 */
using System;

[Serializable]
internal sealed class SerializedState : BaseApplicationException
{
}
