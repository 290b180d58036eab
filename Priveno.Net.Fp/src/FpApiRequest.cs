/*
 * Request and response shapes for creating and reading tasks. A new task carries descriptive text,
 * an assignee, a schedule, a position and a list of form fields, and a field can embed a whole
 * sub-task. ApiTaskDetails extends the new-task shape with server-side identity and state, and
 * ApiTaskId pairs a caller reference with the server id. All behaviour lies in property
 * initializers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Priveno.Net.Fp
{
    public class ApiSimpleField
    {
        public string FieldName { get; set; } = "Text";
        public string Text { get; set; } = "";
    }

    public class ApiField
    {
        public bool IsReadOnly { get; set; } = false;
        public string Type { get; set; } = "Text";
        public string DictName { get; set; } = "General.Text";
        public string FieldName { get; set; } = "Text";
        public string Prompt { get; set; } = "Prompt";
        public bool IsVisible { get; set; } = true;
        public int RepeatingMax { get; set; } = 1;
        public int RepeatingIndex { get; set; } = 1;
        public string Text { get; set; } = "";
        public string Code { get; set; } = "";
        public double Numeric { get; set; } = 0.0;
        public string ImageType { get; set; } = "jpg";
        public string ImageBase64 { get; set; } = "";
        /// <summary>
        /// Null by default; when set it embeds another ApiNewTaskDetails, so fields and tasks can
        /// nest inside each other.
        /// </summary>
        public ApiNewTaskDetails SubTask { get; set; } = null;
    }

    public class ApiNewTaskDetails
    {
        public string TaskDescription { get; set; }
        /// <summary>
        /// No initializer, so Fields is null until assigned, unlike the string members, which all
        /// start with a value.
        /// </summary>
        public List<ApiField> Fields { get; set; }
        public string User { get; set; } = "";
        public string Resource { get; set; } = "";
        public string Roles { get; set; } = "";
        public int RetentionDays { get; set; } = 0;
        public string RefId { get; set; } = "";
        public string TaskTitle { get; set; } = "Task";
        public string TaskName { get; set; } = "Task";
        public string TaskInits { get; set; } = "TSK";
        public string ProtectiveMarking { get; set; } = "";
        public string Address { get; set; } = "Not specified";
        /// <summary>
        /// Each schedule default is computed from DateTime.UtcNow when the instance is constructed:
        /// for construction at 10:00 UTC, accept expiry is 10:15, commence 10:30, finish 11:30 and
        /// terminate expiry 10:00 the next day. A deserializer that constructs the object and then
        /// sets only the members present keeps these defaults for the rest.
        /// </summary>
        public DateTime AcceptExpiry { get; set; } = DateTime.UtcNow.Add(new TimeSpan(0, 15, 0));
        public DateTime TargetCommence { get; set; } = DateTime.UtcNow.Add(new TimeSpan(0, 30, 0));
        public DateTime TargetFinish { get; set; } = DateTime.UtcNow.Add(new TimeSpan(1, 30, 0));
        public DateTime TerminateExpiry { get; set; } = DateTime.UtcNow.Add(new TimeSpan(24, 0, 0));
        public string IconPngBase64 { get; set; } = "";
        /// <summary>
        /// Position defaults to 0,0 unless set.
        /// </summary>
        public double LatitudeWgs84 { get; set; } = 0;
        public double LongitudeWgs84 { get; set; } = 0;
        public string TaskStateData { get; set; } = "";
    }

    public class ApiTaskDetails : ApiNewTaskDetails
    {
        public string Id { get; set; }
        public string UserDetails { get; set; }
        public string UserEmail { get; set; }
        public bool IsRetrieved { get; set; } = false;
        public DateTime Created { get; set; } // Created on server
        public DateTime LastDeviceUpdate { get; set; } // Last updated by Device
        public string RescindState { get; set; }
        public string TaskState { get; set; }
    }

    public class ApiTaskId
    {
        public ApiTaskId()
        {
        }

        public ApiTaskId(string refId, string id)
        {
            RefId = refId;
            Id = id;
        }

        public string RefId { get; set; }
        public string Id { get; set; }
    }
}
