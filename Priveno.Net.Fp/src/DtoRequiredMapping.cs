/*
 * Describes one mapping a named connector requires: order, target name, description, data type and
 * a mandatory flag.
 */
namespace Priveno.Net.Fp
{
  public class DtoRequiredMapping
  {
    public string ConnectorName { get; set; }
    public int ParameterOrder { get; set; }
    public string TargetName { get; set; }
    public string Description { get; set; }
    public string MappingDataType { get; set; }
    public bool IsMandatory { get; set; }
  }
}
