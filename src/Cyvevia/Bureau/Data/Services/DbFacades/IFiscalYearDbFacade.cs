namespace Cyvevia.Bureau.Data.Services.DbFacades
{
    /// <summary>
    /// The clients' fiscal years. The module resolves it but calls nothing on it yet.
    /// </summary>
    public interface IFiscalYearDbFacade
    {
    }
}
