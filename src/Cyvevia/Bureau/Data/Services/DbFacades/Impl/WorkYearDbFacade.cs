/*
 * Reads an administrator's work year from the Settings rows: the row of that administrator with
 * the work-year name, parsed as an integer.
 */
using System.Linq;
using Cyvevia.Bureau.Base.Data.DbFacades.Impl;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Constants;
using Cyvevia.Bureau.Data.Contexts;

namespace Cyvevia.Bureau.Data.Services.DbFacades.Impl
{
    /// <summary>
    /// Reads the administrator's Setting named SettingKeys.WorkYear.
    /// </summary>
    public class WorkYearDbFacade : BaseDataFacade, IWorkYearDbFacade
    {
        public WorkYearDbFacade(ISetupConfigurator configurator, IBureauDbContext context) : base(configurator, context)
        {
        }

        public int? GetWorkYearSetting(int adminId)
        {
            // The stored Name column holds the key's string form, so comparison is on text.
            var name = SettingKeys.WorkYear.ToString();
            // FirstOrDefault yields null when no such row exists.
            var value = Context.Settings.Where(x => x.AdministratorFk == adminId && x.Name == name).Select(x => x.Value).FirstOrDefault();
            // TryParse fails on null or non-numeric text: "2024" gives 2024, while a missing row
            // or "abc" gives null.
            return int.TryParse(value, out var year) ? year : (int?) null;
        }
    }
}
