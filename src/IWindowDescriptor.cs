/*
 * Named, described entry that builds a data-request factory for an owner window and view context.
 */
using System;
using System.Windows;

public interface IWindowDescriptor
{
    string Name { get; }

    string Description { get; }

    Func<IDataRequest> CreateFactory(Window owner, ViewContext2 context);
}
