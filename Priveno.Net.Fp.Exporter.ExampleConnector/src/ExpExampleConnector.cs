using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Priveno.Net.Fp.Exporter.ExampleConnector
{
    /// <summary>
    /// This is an example of an export connector
    /// </summary>
    /// <remarks>
    /// Connectors can export to many different types of target systems. E.g. they might export Priveno forms to other data formats, such as PDF or XML, save the 
    /// data in PostgreSQL or SQLServer, upload to SharePoint, or any other system or format you might want.
    /// 
    /// A connector has the following responsibilities:
    ///		- Maps data from Priveno to a target system or format. Which data to export is determined by export rules created in Priveno Web Admin.
    ///			Each export rule is configured to use a certain export connector
    ///		- Returns a list of settings that this connector needs to operate. For example, an SMTP email connector probably needs to know the location of
    ///			an SMTP server. The rule in Web Admin will ask the connector what settings it needs.
    ///		- Returns a list of mappings that this connector needs to perform its mapping of data. For example, an email connector might need to
    ///			know the email address to send and email to. The rule in Web Admin will ask the connector what mappings it needs.
    ///		
    /// This example connector demonstrates how to write a connector and save it in .NET. Connectors are always this set of .cs files that use the Priveno SDK
    /// and are compiled to a .NET assembly (.DLL). You might want a .NET connector for writing into a file format that is not supported by native Priveno connectors,
    /// or to support proprietary target systems with proprietary APIs.
    /// 
    /// This connector when invoked will export data for a given form to a file. The user must specify the folder location. Since it is a basic example, it will do
    /// the export for all forms in Priveno. In a real connector you might want to use mappings to specify whether this form should be exported?
    /// 
    /// 
    /// The basics:
    /// 
    ///		- A .NET connector opens this .net assembly and looks for a class that inherits from <see cref="Welmerel.Priveno.ExportRulesApi.FpExportConnectorBase"/>.
    ///		- The class must implement at least the following 4 members:
    ///			> Guid ConnectorId
    ///			> String ConnectorName
    ///			> String ConnectorDescription
    ///			> IFpExportItem ExportItemAsync()
    ///	
    /// </remarks>
    public class ExpExampleConnector : FpExportConnectorBase
    {
        #region ------------ Mandatory Members ------------
        /// <summary>
        /// A GUID that uniquely identifies this connector. Must be the same as in the .cs file used to compile the .NET assembly.
        /// </summary>
        public override Guid ConnectorId
		{
			get
			{
                // This id must stay fixed across builds. Changing it makes existing rules lose
                // their link to this connector.
                return Guid.Parse("5f435732-10a4-4962-953b-3b5e6441b1bf");
			}
		}

        /// <summary>
        /// Name of the connector. Should be unique within Priveno. Will be used as label to select this connector in Web Admin.
        /// </summary>
        public override String ConnectorName
		{
			get
			{
                // Changing this label changes how the connector appears when it is picked in Web
                // Admin.
                return "ExampleConnector"; // Will be used as label to pick a connector in Web Admin.
			}
		}

        /// <summary>
        /// Description of this connector
        /// </summary>
        public override String ConnectorDescription
		{
			get
			{
                return "Demo connector, exports form data to a file";
			}
		}

        /// <summary>
        /// Exports a single form according to mappings.
        /// </summary>
        /// <param name="exportItem">
        /// This parameter contains information about the item that is to be processed. Fields/properties exportItem.OutcomeStatus and exportItem.LogText must be
        /// filled in by the connector to indicate whether the form was successfully exported or not. Please see <see cref="Welmerel.Priveno.Common.SpExportExportable"/> for more details.
        /// </param>
        /// <param name="exportAssignment">
        /// Information about the export assignment (export rule) being processed. Typically, this contains a list of mappings. Actually, a collection of objects of type
        /// <see cref="Welmerel.Priveno.ExportRulesApi.IFpExportConnectorAssignment"/> containing the mappings.
        /// </param>
        /// <param name="form">
        /// You can access properties of the form being exported here, through object <see cref="Welmerel.Priveno.ExportRulesApi.IFpExportForm"/>.
        /// Especially useful is <see cref="Welmerel.Priveno.ExportRulesApi.IFpExportForm.ExportableFields"/>, a collection of objects of type
        /// IFpExportField which holds all fields that are marked as exportable for selection in an export rule.
        /// </param>
        /// <returns>
        /// You can simply return exportItem. Please see notes on field OutcomeStatus and LogText <see cref="Welmerel.Priveno.Common.SpExportExportable"/> as
        /// to how you should set these fields.
        /// Returning exportItem allows Exportables (e.g. <see cref="Welmerel.Priveno.ExportRulesApi.Modules.ExportRabbitMQController.ProcessItem"/>
        /// to store the exported item in the export log.)
        /// </returns>
        public override IFpExportItem ExportItemAsync(IFpExportItem exportItem, object exportAssignment, IFpExportForm form)
        {
            // Every failure below, including a bad cast of exportAssignment or a missing setting,
            // is turned into an ExportFailed outcome instead of escaping to the caller.
            try
            {
                    // Write to log (will be visble in Web Admin under Export Log)
                WriteLog("ExpExampleConnector is writing " + form.FormId + " to file.", EntryType.Event, "ExampleConnector.ExportItem", form.FormId);

                // Get export settings defined in Web Admin in a specific export rule.
                IFpExportConnectorAssignment exportConnectorAssignment = ((IFpExportConnectorAssignment)exportAssignment);
                // "FolderPath" must match the name declared in GetRequiredSettings exactly, or the
                // rule's value will not be found here.
                String targetFolderSetting = GetAssignmentSetting(exportConnectorAssignment, "FolderPath");

                // Create content
                StringBuilder sb = new StringBuilder();
                // Lines end with "\r\n" regardless of platform, and a blank line separates the
                // header from the field list.
                sb.Append("Content of form " + form.ExportFormDef.FormName);
                sb.Append("\r\n");
                // The creation date is written using the value's own string conversion, so its
                // format depends on what GetFormProperty returns.
                sb.Append("Created on " + form.GetFormProperty(FormProperty.CreateDateTimeLocal));
                sb.Append("\r\n");
                sb.Append("Created by " + form.GetFormProperty(FormProperty.User));
                sb.Append("\r\n\r\n");
                sb.Append("This form contains the following fields:\r\n");

                // Only fields marked as exportable are listed; a form with none still produces a
                // file containing just the header.
                foreach (IFpExportField exportField in form.ExportableFields)
                {
                    // Each field takes one line in the form "Prompt: value", using the formatted
                    // text value.
                    sb.Append(exportField.Prompt + ": " + exportField.TextValueFormatted + "\r\n");
                }

                // The file name is the form id plus ".txt", so exporting the same form again
                // overwrites the earlier file. Path.Combine throws if the setting is null or
                // contains invalid path characters, and WriteAllText throws if the folder does not
                // exist; both land in the catch below and mark the item as failed.
                System.IO.File.WriteAllText(System.IO.Path.Combine(targetFolderSetting, form.FormId.ToString() + ".txt"), sb.ToString());


                // Set status of processed item - only relevant if item is exported using export rule type EnqueueExportables
                // or when using export rule type InvokeConnector using Web Client REST interface (POST /ep2/export)
                // Should be OK if exported successfully
                exportItem.OutcomeStatus = ExportOutcomeStatus.Success;
                // This text is shown in Web Admin for the item.
                exportItem.LogText = "OK"; // Optional message to be displayed in Web Admin. If returning an error message, be aware of max length.

                // Write to log (will be visble in Web Admin under Export Log)
                    WriteLog("Successfully completed export for " + form.FormId, EntryType.Event, "ExampleConnector.ExportItem", 0);
            }
            catch (Exception ex)
            {
                // Something went wrong
                // Set status of processed item - only relevant if item is exported using export rule type EnqueueExportables
                exportItem.OutcomeStatus = ExportOutcomeStatus.Fail;
                // The exception message goes straight into LogText; long messages may need
                // trimming to fit the length the log accepts.
                exportItem.LogText = ex.Message;
                    // The last argument is 0 here, while the opening log entry passes form.FormId.
                    WriteLog("Export failed for " + form.FormId + "; " + ex.Message, EntryType.Error, "ExampleConnector.ExportItem", 0);
            }

            // The item is returned on both paths, with OutcomeStatus and LogText already set, so
            // the caller can record the outcome either way.
            return exportItem;
        }
        #endregion

        #region ------------ Optional Members ------------
        /// <summary>
		/// If this connector can add one-to-many collections of mappings, e.g. a set of mappings for each field in a Priveno form, return true here.
        /// </summary>
        public override Boolean CanAddMappingsAtDesignTime
        {
            // Return false if adding mappings at connection time is not supported.
            get
            {
                // Returning true lets a rule add mappings at design time, beyond the required
                // ones.
                return true;
            }
        }

        /// <summary>
        /// Returns a list of mappings required by this connector. These mappings will be shown in the Web Client Text/XML Export rule.
        /// This list of mappings is a static list that will never change.
        /// </summary>
        /// <returns>
        /// A collection of objects of type IFpExportMappingTemplate. Built-in method <see cref="Welmerel.Priveno.ExportRulesApi.FpExportConnectorBase.AddRequiredMapping"/>
        /// can be used to quickly add mappings to our list of mappings here.
        /// </returns>
        public override List<IFpExportMappingTemplate> GetRequiredMappings()
        {
            // Each call appends to _baseRequiredMappings on the base class, so calling this method
            // more than once adds the same mappings again. The arguments are the target name,
            // description, data type, order, and two flags; only TargetName1 sets the last flag.
            AddRequiredMapping("TargetName1", "This is a string field", ExportDataType.String, 1, false, true);
            AddRequiredMapping("TargetName2", "This is a date field", ExportDataType.DateTime, 2, false, false);
            return this._baseRequiredMappings;
        }

        /// <summary>
        /// Returns a list of settings required by this connector. These settings will be shown in the Web Client Text/XML Export rule.
        /// This list of settings is a static list that will never change.
        /// </summary>
        /// <returns>
        /// A collection of objects of type IFpExportSettingTemplate. Built-in method <see cref="Welmerel.Priveno.ExportRulesApi.FpExportConnectorBase.AddRequiredSetting"/>
        /// can be used to quickly add settings to our list of settings here.
        /// </returns>
        public override List<IFpExportSettingTemplate> GetRequiredSettings()
        {
            // Like the mappings, this appends to a base-class list on every call. The empty string
            // is the default value, and the first flag is set, so the rule is expected to supply a
            // folder.
            AddRequiredSetting("FolderPath", "Where to save the exported text file", ExportSettingType.Text, "", true, false);
            return this._baseRequiredSettings;
        }


        #endregion
    }
}
