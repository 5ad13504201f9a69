/*
 * Answers questions about the signed-in user and reads and writes settings. Each query opens its
 * own database context from the configurator and disposes it when the query returns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Constants;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Enums;
using Cyvevia.Bureau.Data.Services.DbFacades;

namespace Cyvevia.Bureau.Base.Services.ApplicationServices
{
    /// <summary>
    /// The application services for the user the start signed in, with the rights the start gives
    /// it. Settings are stored as Setting rows; a list-view setting is named "key.listViewType".
    /// </summary>
    public class ApplicationServices : IAppServices
    {
        private readonly ISetupConfigurator configurator;
        private readonly HashSet<string> rights;

        public ApplicationServices(ISetupConfigurator configurator, int loggedInUserId, IEnumerable<string> rights)
        {
            this.configurator = configurator;
            // Copying the rights into a case-insensitive ordinal set makes CheckAuthorization a
            // lookup that ignores case, and duplicate rights collapse.
            this.rights = new HashSet<string>(rights, StringComparer.OrdinalIgnoreCase);
            LoggedInUserId = loggedInUserId;
        }

        public int LoggedInUserId { get; }

        /// <summary>
        /// The administrator id is the logged-in user id itself.
        /// </summary>
        public int? ActiveAdministratorId => LoggedInUserId;

        public int? ActiveAdministratorOfficeId => WithContext(db => db.People.Where(x => x.Id == LoggedInUserId).Select(x => x.OfficeFk).FirstOrDefault());

        /// <summary>
        /// Null when no person has the user's id.
        /// </summary>
        public string LoggedInUserEmailId => WithContext(db => db.People.Where(x => x.Id == LoggedInUserId).Select(x => x.Email).FirstOrDefault());

        public bool CheckAuthorization(string key)
        {
            return rights.Contains(key);
        }

        public T GetSetting<T>(int? adminId, SettingKeys key)
        {
            var value = WithContext(db => Find(db, adminId, key.ToString())?.Value);
            // A missing setting gives default(T), such as 0 for int. Stored text is converted with
            // the invariant culture, so "2023" becomes 2023 under any locale, and text that cannot
            // be converted throws.
            return value == null ? default(T) : (T) Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        public string GetListViewSetting(int? adminId, ListViewSettingKeys key, ListViewTypeEnum listViewType)
        {
            // The stored name joins the key and the list-view type with a dot.
            return WithContext(db => Find(db, adminId, $"{key}.{listViewType}")?.Value);
        }

        public void SetListViewSetting(int? adminId, ListViewSettingKeys key, string value, ListViewTypeEnum listViewType)
        {
            WithContext(db =>
            {
                var name = $"{key}.{listViewType}";
                // A missing row is added under the same administrator and name before its value is
                // set, so the call either updates or inserts.
                var setting = Find(db, adminId, name) ?? db.Settings.Add(new Setting { AdministratorFk = adminId, Name = name });
                setting.Value = value;
                return db.SaveChanges();
            });
        }

        public int? GetSelectedClientFiscalYear(Person client, ISetupConfigurator configurator)
        {
            // Uses the configurator passed in, not the field; the year falls back to the current
            // year when no work year is stored.
            var year = configurator.Resolve<IWorkYearDbFacade>().GetWorkYearSetting(LoggedInUserId) ?? DateTime.Today.Year;
            // Of the client's fiscal years ending in that year, the one with the earliest start
            // wins; null when none ends then.
            return WithContext(db => db.People.Where(x => x.Id == client.Id)
                .SelectMany(x => x.FiscalYears)
                .Where(x => x.EndDate.Year == year)
                .OrderBy(x => x.StartDate)
                .Select(x => (int?) x.Id)
                .FirstOrDefault());
        }

        private static Setting Find(IBureauDbContext db, int? adminId, string name)
        {
            return db.Settings.FirstOrDefault(x => x.AdministratorFk == adminId && x.Name == name);
        }

        private TResult WithContext<TResult>(Func<IBureauDbContext, TResult> query)
        {
            using (var db = configurator.Resolve<IBureauDbContext>())
            {
                return query(db);
            }
        }
    }
}
