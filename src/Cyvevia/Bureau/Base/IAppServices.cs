using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Constants;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Enums;

namespace Cyvevia.Bureau.Base
{
    /// <summary>
    /// The signed-in user and the application-wide services.
    /// </summary>
    public interface IAppServices
    {
        /// <summary>
        /// The id of the signed-in user: of its Administrator and of its Person.
        /// </summary>
        int LoggedInUserId { get; }

        int? ActiveAdministratorId { get; }

        int? ActiveAdministratorOfficeId { get; }

        string LoggedInUserEmailId { get; }

        /// <summary>
        /// Whether the signed-in user holds the right with this key.
        /// </summary>
        bool CheckAuthorization(string key);

        /// <summary>
        /// The administrator's stored setting, the bureau's for a null adminId; default(T) if none.
        /// </summary>
        T GetSetting<T>(int? adminId, SettingKeys key);

        string GetListViewSetting(int? adminId, ListViewSettingKeys key, ListViewTypeEnum listViewType);

        void SetListViewSetting(int? adminId, ListViewSettingKeys key, string value, ListViewTypeEnum listViewType);

        /// <summary>
        /// The id of the client's fiscal year that ends in the user's work year (this year if none is
        /// set); null if it has none.
        /// </summary>
        int? GetSelectedClientFiscalYear(Person client, ISetupConfigurator configurator);
    }
}
