/*
 * Converts between yyyyMM end-month numbers and their parts; for example, 15 March 2024 gives 2024
 * * 100 + 3 = 202403.
 */
using System;

namespace Cyvevia.Bureau.Base.OtherRelatedHelper.Impl
{
    public class ConvertPeriodDescriptionService : IConvertPeriodDescriptionService
    {
        public string GetYearFromOperationEndMonth(string operationEndMonth)
        {
            // Text shorter than four characters gives null.
            return operationEndMonth?.Length >= 4 ? operationEndMonth.Substring(0, 4) : null;
        }

        public int? GetEndMonthFromDate(DateTime date)
        {
            return date.Year * 100 + date.Month;
        }
    }
}
