using System;
using AutoMapper;
using PortfolioManager.AppSetting;

/// <summary>
/// The mapper shared by the whole program. It copies objects member by member: the settings copies
/// edited in the settings dialog (a settings object onto a new one of its type), and the ticker
/// info data copies (a map between two types is made the first time they are mapped).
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
        var configuration = new MapperConfiguration(cfg =>
        {
            cfg.CreateMissingTypeMaps = true;
            // A type mapped onto itself needs its own map, or the mapper hands back the source.
            cfg.CreateMap<UserGeneralSettings, UserGeneralSettings>();
            cfg.CreateMap<UserTickerDataSettings, UserTickerDataSettings>();
            cfg.CreateMap<UserDataFeedSettings, UserDataFeedSettings>();
            cfg.CreateMap<UserPortfolioManagementSettings, UserPortfolioManagementSettings>();
            cfg.CreateMap<UserEvaluationSettings, UserEvaluationSettings>();
            cfg.CreateMap<UserLicenseSettings, UserLicenseSettings>();
        });
        return configuration.CreateMapper();
    }
}
