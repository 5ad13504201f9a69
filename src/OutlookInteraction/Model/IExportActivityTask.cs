/*
 * Declares an export task with two overloads: one from a start date, optional client id, subject
 * and description, the other from an Activity entity.
 */
using System;
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.OutlookInteraction.Model
{
    public interface IExportActivityTask
    {
        bool Do(object sender, DateTime startDate, int? clientId, string subject, string description);
        bool Do(object sender, Activity activity);
    }
}
