using System;
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
  /// <summary>
  /// Dto representing the semantics of a result fields for a search retrieve request
  /// </summary>
   public class DtoRetrieveResult
  {
    /// <summary>
    /// Known as the session identifier used to map response to the correct request. This is a FK into the tblP_Search_Requests when exported
    /// </summary>
    public string SearchId { get; set; }


    /// <summary>
    /// The fields to map from the search request to the outcome - fairly specific to the adapter and what fields RMS can export to the 
    /// controlling system
    /// </summary>
    public Dictionary<string, DtoRetrievedField> RetrievedFields { get; set; }


    /// <summary>
    /// Holds the semantics for the target form - important for accurage export processing. This is the intendded real world concept that the form represents
    /// </summary>
    public string TargetFormDefName { get; set; }

    /// <summary>
    /// Most common use case - an inexpensive way for RMS to set a global flag for significant outputsfrom a query
    /// </summary>
    public string Flag { get; set; }

    /// <summary>
    /// Intended "State" this new target form will enter is a constructor if this is not specified
    /// </summary>
    public string TargetFormState { get; set; }

    /// <summary>
    /// Allows us to display intended target form description or event description.  may be a useful vehicle to return state updates
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// Allows us to display intended target form event start datetime and allows update of this form without modifiying
    /// field values for this same information
    /// The underlying form fields will be updated only if the form is in the correct state at the time
    /// </summary>
    public DateTime TargetStartDateTime { get; set; }

    /// <summary>
    /// Allows us to display intended target form event end datetime and allows update of this form without modifiying
    /// field values for this same information
    /// The underlying form fields will be updated only if the form is in the correct state at the time
    /// </summary>
    public DateTime TargetEndDateTime { get; set; }

    /// <summary>
    /// Allows us to display intended target form event ACCEPT datetime and allows update of this form without modifiying
    /// field values for this same information
    /// The underlying form fields will be updated only if the form is in the correct state at the time
    /// </summary>
    public DateTime TargetAcceptDateTime { get; set; }

    /// <summary>
    /// Assumed to be the Target and Accept Positon the user wishes to accept this task
    /// Should be used to update the Target Latitude
    /// </summary>
    public double TargetLatitudeWgs84 { get; set; }

    /// <summary>
    /// Assumed to be the Target and Accept Positon the user wishes to accept this task
    /// Should be used to update the Target Longitude
    /// </summary>
    public double TargetLongitudeWgs84 { get; set; }

    /// <summary>
    /// Most common use case - an inexpensive way for RMS to set flag to help with prioritisationfor significant outputsfrom a query
    /// </summary>
    public bool IsPriority { get; set; }
  }
}
