/*
 * Copies an activity into a new Outlook appointment and shows it to the user as a modal window. It
 * then reports through the analytics service whether the appointment was saved or cancelled.
 */
using System;
using System.Linq;
using System.Runtime;
using System.Runtime.InteropServices;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities.Impl;
using Microsoft.Office.Interop.Outlook;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.OutlookInteraction.Model.Impl
{
	public class ExportActivityTask : IExportActivityTask
	{
		private ISetupConfigurator config;

		public ExportActivityTask(ISetupConfigurator configurator)
		{
			config = configurator;
		}

		public bool Do(object sender, DateTime startDate, int? clientId, string subject, string description)
		{
			IBureauDbContext ctx = config.Resolve<IBureauDbContext>();
			var app = new Microsoft.Office.Interop.Outlook.Application();
			
			AppointmentItem appointmentItem = app.CreateItem(OlItemType.olAppointmentItem);

			// The time part is dropped and dates before today move to today, so the slot always
			// runs from 08:00 to 09:00. For example, yesterday 15:30 becomes today 08:00–09:00,
			// while next Monday 15:30 becomes next Monday 08:00–09:00.
			DateTime tempStartDate = startDate.Date;
			if (tempStartDate.Date < DateTime.Today)
				tempStartDate = DateTime.Today;

			appointmentItem.Start = tempStartDate.AddHours(8);
			appointmentItem.End = tempStartDate.AddHours(9);

			string clT = String.Empty;

			// A null or unknown client id leaves the subject as given. A match appends " - " and
			// the client's name.
			if (clientId != null)
			{
				if (ctx.Clients.Any(c => c.Id == clientId.Value))
					clT = " - " + ctx.Clients.FirstOrDefault(c => c.Id == clientId.Value).PersonFullNameWithCompanyFallback;
			}

			appointmentItem.Subject = subject + clT;
			appointmentItem.Body = description;
			appointmentItem.AllDayEvent = false;
			appointmentItem.ReminderSet = true;
			appointmentItem.MeetingStatus = OlMeetingStatus.olNonMeeting;
			
			( (_AppointmentItem)appointmentItem ).Display(true);

			string senderName = sender.GetType().Name;

			try
			{
				// Display(true) returns only after the window closes. An EntryID marks the item as
				// saved. No EntryID, or a COMException on reading it, is reported as CANCELLED and
				// returns false.
				if ( appointmentItem.EntryID != null )
				{
					WK.Analytics.AnalyticsService.SendSingleEvent( "ExportActivityTask.Do", senderName, "SAVED", null, null, null, 0 );
					return true;
				}
			}
			catch (COMException)
			{
			}
			WK.Analytics.AnalyticsService.SendSingleEvent( "ExportActivityTask.Do", senderName, "CANCELLED", null, null, null, 0 );
			return false;
		}


		/// <summary>
		/// Feeds an Activity's start date, client key, subject and text into the main overload.
		/// </summary>
		public bool Do(object sender, Activity activity) => Do(sender, activity.StartDate, activity.ClientFk, activity.Subject, activity.Text);
	}
}
