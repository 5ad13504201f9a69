using System;

namespace Cyvevia.Bureau.Base.OtherRelatedHelper
{
    /// <summary>
    /// Reads and makes operation end months, kept as yyyyMM numbers: 202312 is December 2023.
    /// </summary>
    public interface IConvertPeriodDescriptionService
    {
        /// <summary>
        /// "202312" gives "2023"; null when the text holds no year.
        /// </summary>
        string GetYearFromOperationEndMonth(string operationEndMonth);

        int? GetEndMonthFromDate(DateTime date);
    }
}
