// Part of the BIG stand-in: turns form requests dropped into a system key's inbox folder into queued forms.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Priveno.Net.Fp;

namespace BigServer
{
    /// <summary>
    /// A form request: the assignment (its Title) to export through, the form's name and state, the
    /// user, its text fields by name, and optional media ids by field name.
    /// </summary>
    public class FormRequest
    {
        public string Assignment { get; set; }
        public string FormName { get; set; }
        public FormState State { get; set; } = FormState.Completed;
        public string User { get; set; } = "user@demo.example";
        public Dictionary<string, string> Fields { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, decimal> Media { get; set; } = new Dictionary<string, decimal>();
    }

    /// <summary>
    /// Each *.json file in inbox/ becomes a form built by the core's FpFormBuilder, stored as a
    /// container and queued for export; the file is then removed.
    /// </summary>
    public class FormInbox
    {
        private readonly string _folder;
        private readonly FpCryptoCompClient256 _cc;
        private readonly FpDateTimeProvider _dtp = new FpDateTimeProvider();

        public FormInbox(string folder, FpCryptoCompClient256 cc)
        {
            _folder = folder;
            _cc = cc;
        }

        public void QueueAll(Action<string> log)
        {
            string inbox = Path.Combine(_folder, "inbox");
            if (!Directory.Exists(inbox))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(inbox, "*.json").OrderBy(f => f))
            {
                FormRequest request = JsonConvert.DeserializeObject<FormRequest>(File.ReadAllText(file));
                decimal containerId = Queue(request);
                File.Delete(file);
                log("  queued " + Path.GetFileName(file) + " as container " + containerId + " for " + request.Assignment);
            }
        }

        public decimal Queue(FormRequest request)
        {
            List<string[]> fields = request.Fields.Select(f => new[] { f.Key, f.Key, f.Key, f.Value, "false", "true" }).ToList();
            string inits = new string(request.FormName.Where(char.IsLetter).Take(4).ToArray()).ToUpperInvariant();
            IFpForm form = new FpFormBuilder().CreateSimpleForm(fields, request.FormName, inits, request.FormName, "", "", 30, FormState.NotCompleted,
                request.User, request.User, request.User, _dtp, _cc, "BIG", "", 0, 0, 0, 0, 0, "", "");
            foreach (KeyValuePair<string, decimal> media in request.Media)
            {
                form.Fields.First(f => f.FieldDef.AltFieldName == media.Key).SetMedia(media.Value, "jpg", "", 0);
            }
            form.ChangeState(request.State, "", null);

            FpContainer container = new FpContainer(_cc, _dtp, null);
            container.ContentId = Math.Truncate(form.FormId);
            container.SetContent(form);
            Directory.CreateDirectory(Path.Combine(_folder, "containers"));
            File.WriteAllText(Path.Combine(_folder, "containers", container.ContentId + ".txt"), container.SerializeToString(_cc, true));

            List<DtoQueueItem> queue = BigServer.ReadList<DtoQueueItem>(_folder, "queue.json");
            queue.Add(new DtoQueueItem
            {
                ItemId = FpIdServer.GetDecimalId(1),
                ContainerId = container.ContentId,
                FormId = form.FormId,
                OperationName = request.Assignment,
                Status = (int)ExportStatus.Unexported
            });
            BigServer.Write(_folder, "queue.json", queue);
            return container.ContentId;
        }

        public static IFpForm ReadForm(string containerString, FpCryptoCompClient256 cc)
        {
            FpContainer container = containerString.Deserialize<FpContainer>(cc, true);
            container.PostDeserialize(cc, new FpDateTimeProvider(), null);
            IFpForm form = container.GetContent<IFpForm>();
            form.PostDeserialize(new FpDateTimeProvider(), cc);
            return form;
        }
    }
}
