// Stands in for Microsoft.Office.Interop.Outlook, the interop assembly of Outlook (a host program). Unlike Word and
// Excel it is created with `new Application()`, so this stand-in runs: it makes the items, and Display writes an
// item's fields to standard output instead of opening Outlook's window. Only the members the code calls.
using System;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType
    {
        olMailItem,
        olAppointmentItem
    }

    public enum OlMeetingStatus
    {
        olNonMeeting
    }

    /// <summary>
    /// Outlook itself.
    /// </summary>
    public class Application
    {
        /// <summary>
        /// A new, unsaved item of the given kind, typed dynamic as Outlook's embedded interop types give it, so the
        /// caller takes it as the item type it asked for.
        /// </summary>
        public dynamic CreateItem(OlItemType itemType)
        {
            if (itemType == OlItemType.olAppointmentItem)
            {
                return new AppointmentItem();
            }
            return new MailItem();
        }
    }

    public interface _AppointmentItem
    {
        void Display(object Modal = null);
    }

    /// <summary>
    /// A calendar entry.
    /// </summary>
    public class AppointmentItem : _AppointmentItem
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public bool AllDayEvent { get; set; }
        public bool ReminderSet { get; set; }
        public OlMeetingStatus MeetingStatus { get; set; }

        /// <summary>
        /// Outlook gives an item its EntryID when the user saves it into a store; nobody can save this one, so it
        /// stays null.
        /// </summary>
        public string EntryID { get; }

        public void Display(object Modal = null)
        {
            Console.WriteLine("Outlook appointment");
            Console.WriteLine("Subject: " + Subject);
            Console.WriteLine("Start: {0:yyyy-MM-dd HH:mm}, End: {1:yyyy-MM-dd HH:mm}, AllDayEvent: {2}, ReminderSet: {3}, MeetingStatus: {4}",
                Start, End, AllDayEvent, ReminderSet, MeetingStatus);
            Console.WriteLine("Body: " + Body);
        }
    }

    /// <summary>
    /// A mail; To, CC and BCC hold addresses separated by ';'.
    /// </summary>
    public class MailItem
    {
        public string To { get; set; }
        public string CC { get; set; }
        public string BCC { get; set; }
        public string SentOnBehalfOfName { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public Attachments Attachments { get; } = new Attachments();

        public void Display(object Modal = null)
        {
            Console.WriteLine("Outlook mail");
            Console.WriteLine("From: " + SentOnBehalfOfName);
            Console.WriteLine("To: " + To);
            Console.WriteLine("CC: " + CC);
            Console.WriteLine("BCC: " + BCC);
            Console.WriteLine("Subject: " + Subject);
            Console.WriteLine("Attachments: " + string.Join("; ", Attachments.Files));
            Console.WriteLine("Body: " + Body);
        }
    }

    /// <summary>
    /// The files attached to a mail.
    /// </summary>
    public class Attachments
    {
        internal readonly List<string> Files = new List<string>();

        /// <summary>
        /// Attaches the file at the path given.
        /// </summary>
        public void Add(object Source)
        {
            Files.Add((string)Source);
        }
    }
}
