/*
 * Holds one job's record: subject details, identification, log date and signing fields, notes and
 * document text, plus lists of observations, vehicles and locations. Those lists are typed from
 * TelbefenService rather than from the Model classes of the same names.
 */
using System;
using System.Collections.Generic;

namespace Priveno.Net.Fp.Exporter.QualaTo.Model
{
    public class Job
    {
        //Job
        public int JobId { get; set; }
        public string SubjectsName { get; set; }
        public string SubjectsClothing { get; set; }
        public bool DirectVisual { get; set; }
        public bool SubjectSighted { get; set; }
        public bool IsConfirmed { get; set; }
        public string MethodOfIdentification { get; set; }
        public string NorminalID { get; set; }
        public DateTime LogDate { get; set; }
        public bool LogSigned { get; set; }
        public int? LossID { get; set; }
        public string Notes { get; set; }
        public string Document { get; set; }
        public string LogLossCompromise { get; set; }

        /// <summary>
        /// These lists have no initialiser, so each stays null until a caller assigns it.
        /// </summary>
        public List<TelbefenService.Observation> LogItems { get; set; }
        public List<TelbefenService.Vehicle> Vehicles { get; set; }
        public List<TelbefenService.Location> Locations { get; set; }
        public string LogNotes { get; set; }
    }
}
