namespace Cyvevia.Bureau.Data.Services.DbFacades
{
    /// <summary>
    /// The year each administrator works in.
    /// </summary>
    public interface IWorkYearDbFacade
    {
        /// <summary>
        /// The administrator's work year; null if none is stored.
        /// </summary>
        int? GetWorkYearSetting(int adminId);
    }
}
