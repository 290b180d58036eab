/*
 * A filled-in form handed to an export: id, definition, properties, state and exportable fields,
 * with lookups of one or all fields by AltFieldName, property lookups by enum or name, JSON and
 * string output, and Verify.
 */
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
    public interface IFpExportForm
    {
        decimal FormId { get; }
        IFpExportFormDef ExportFormDef { get; }
        List<IFpProperty> FormProperties { get; }
        List<IFpExportField> ExportableFields { get; }

        IFpExportField FindExportableField(string altFieldName);
        List<IFpExportField> FindExportableFields(string altFieldName);
        string GetFormProperty(FormProperty formProperty);
        string GetFormProperty(string propertyName);
        FormState FormState { get; }
        string ToString();
        string ToJson(bool compress);
        string Verify();

    }
}
