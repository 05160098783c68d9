using System;
using AutoMapper;

/// <summary>
/// The mapper shared by the whole program. It copies objects member by member (the settings
/// copies edited in the settings dialog, the ticker info data copies); a map between two types
/// is made the first time they are mapped.
/// </summary>
public static class MapperProvider
{
    private static readonly Lazy<IMapper> Mapper = new Lazy<IMapper>(CreateMapper);

    public static IMapper GetMapper()
    {
        return Mapper.Value;
    }

    private static IMapper CreateMapper()
    {
        var configuration = new MapperConfiguration(cfg => cfg.CreateMissingTypeMaps = true);
        return configuration.CreateMapper();
    }
}
