/*
 * An export connector that, for completed forms, clones the form under a task name and queues the
 * clone for a user. It then reports the outcome as a new export item status. Task name and user
 * name come from the assignment's settings. Each setting is first tried as a field name on the
 * form, and a matching field's formatted text replaces the literal value. Forms in any other state
 * are reported as successful without being cloned.
 */
using System;
using System.Collections.Generic;

namespace Priveno.Net.Fp.Exporter.TaskingConnector
{
    public class TaskingConnector : FpExportConnectorBase
    {
        public override IFpExportItem ExportItemAsync(IFpExportItem exportItem, object exportAssignment, IFpExportForm form)
        {
            ExportOutcomeStatus exportStatus;
            // Really only intended to Export completed forms
            if (form.FormState != FormState.Completed)
            {
                // Non-completed forms skip the cloning and queueing entirely and are still
                // reported as Success.
                exportStatus = ExportOutcomeStatus.Success;
            }
            else
            {

                string taskName = base.GetAssignmentSetting((IFpExportConnectorAssignment)exportAssignment, "TaskName");
                // For example, if TaskName is "Region" and the form has a field whose AltFieldName
                // is "REGION" with formatted text "North", the task becomes "North". With no match
                // or an empty field value, "Region" is used literally.
                string dynamicTask = GetDynamicValue(form, taskName);
                if (!string.IsNullOrEmpty(dynamicTask))
                    taskName = dynamicTask;

                string userName = base.GetAssignmentSetting((IFpExportConnectorAssignment)exportAssignment, "UserName");
                
                string dynamicUser = GetDynamicValue(form, userName);
                if (!string.IsNullOrEmpty(dynamicUser))
                    userName = dynamicUser;

                // Clone the form
                IFpExportForm clonedForm = base.ExportResources.CloneForm(form, taskName, userName, false);

                // Add it to the Queue
                if (clonedForm != null)
                {
                    // Queue the task
                    if (base.ExportResources.QueueForm(clonedForm, userName))
                    {
                        exportStatus = ExportOutcomeStatus.Success;
                    }
                    else
                    {
                        // A clone that cannot be queued is reported as Errored, which is distinct
                        // from Fail for a clone that was never created.
                        exportStatus = ExportOutcomeStatus.Errored;
                    }
                }
                else
                {
                    exportStatus = ExportOutcomeStatus.Fail;
                }
            }

            // Every value of the incoming item is copied except the status, and the message is
            // "OK" whatever the outcome.
            return new FpExportItem(exportItem.ItemId, exportItem.ContainerId, exportItem.ParentFormId, exportItem.FormId, exportItem.DestName, exportStatus, exportItem.AttemptCount, exportItem.ProcessId, "OK", exportItem.ExportStateData);
        }

        public override bool CanAddMappingsAtDesignTime
        {
            get
            {
                return false;
            }
        }

        public override string ConnectorDescription
        {
            get
            {
                return "Clones the supplied form into a new task and adds it to the Task Queue";
            }
        }

        public override Guid ConnectorId
        {
            get
            {
                return Guid.Parse("49fae156-6739-401f-ac89-8adc0d495869");
            }
        }

        public override string ConnectorName
        {
            get
            {
                // The runtime type name is used, so a subclass reports its own name.
                return this.GetType().Name;
            }
        }

        public override List<IFpExportMappingTemplate> GetRequiredMappings()
        {
            // No mappings are needed, and null is returned rather than an empty list.
            return null;
        }

        public override List<IFpExportSettingTemplate> GetRequiredSettings()
        {
            
            base.AddRequiredSetting("TaskName", "AltFormName of task to clone, either literal or AltFieldName", ExportSettingType.Text, "", true, true);
            base.AddRequiredSetting("UserName", "UserName of user to send task to, either literal or AltFieldName", ExportSettingType.Text, "", true, false);

            return base._baseRequiredSettings;
        }
        private string GetDynamicValue(IFpExportForm form, string altFieldName)
        {
            foreach (IFpExportField fld in form.ExportableFields)
            {
                // The comparison ignores case by upper-casing both names, and the first matching
                // field wins.
                if (fld.AltFieldName.ToUpper() == altFieldName.ToUpper())
                {
                    return fld.TextValueFormatted;
                }
            }

            // An empty result tells callers to keep the literal setting value.
            return string.Empty;
        }
    }
}
