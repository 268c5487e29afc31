/*
 * Holds a list of OIDs, rules and unit monitors and maps them to XML as the Oids, Rules and
 * Monitors arrays. Validate runs a fixed sequence of checks and stops at the first failure. The
 * per-item checks are delegated to PerfRule.Validate and UnitMonitor.Validate, both given the same
 * device index. The add and remove helpers edit the collections in place, so every change raises a
 * collection-change notification.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace MPGenerationTool {

    [XmlRoot("Monitoring")]
    public class Monitoring {

        [XmlArray("Oids")]
        [XmlArrayItem("Oid")]
        public ObservableCollection<Oid> OidsList { get; set; }

        /// <summary>
        /// Each element name maps to its own Rule subclass, so TrapEventRule, TrapAlertRule and
        /// PerfRule items are all written to and read from one Rules array.
        /// </summary>
        [XmlArray("Rules")]
        [XmlArrayItem("TrapEventRule", typeof(TrapEventRule))]
        [XmlArrayItem("TrapAlertRule", typeof(TrapAlertRule))]
        [XmlArrayItem("PerfRule", typeof(PerfRule))]
        public ObservableCollection<Rule> Rules { get; set; }

        [XmlArray("Monitors")]
        [XmlArrayItem("UnitMonitor")]
        public ObservableCollection<UnitMonitor> Monitors { get; set; }

        /// <summary>
        /// A new instance starts with empty collections, so the add, find and validate methods can
        /// run before anything is loaded.
        /// </summary>
        public Monitoring() {
            OidsList = new ObservableCollection<Oid>();
            Rules = new ObservableCollection<Rule>();
            Monitors = new ObservableCollection<UnitMonitor>();
        }

        /// <summary>
        /// Validate the rule and monitor information
        /// </summary>
        public bool Validate(int deviceIndex, int componentIndex) {
            // When componentIndex is -1, having monitors but no OIDs fails before any rule or
            // monitor is checked.
            if (componentIndex == -1 && OidsList.Count == 0 && Monitors.Count != 0)
                return false;
            if (!ValidateRules(deviceIndex))
                return false;
            if (!ValidateUnitMonitors(deviceIndex))
                return false;
            return true;
        }

        public bool ValidateRules(int deviceIndex) {
            foreach (var rule in Rules) {
                // Types are compared exactly, so only items whose runtime type is PerfRule are
                // validated; trap event and trap alert rules always pass.
                if (rule.GetType() == typeof(TrapEventRule)) {
                    continue;
                }
                if (rule.GetType() == typeof(PerfRule)) {
                    var perfRule = rule as PerfRule;
                    if (!perfRule.Validate(deviceIndex))
                        return false;
                }
            }
            return true;
        }

        public bool ValidateUnitMonitors(int deviceIndex) {
            foreach (var monitor in Monitors) {
                if (!monitor.Validate(deviceIndex))
                    return false;
            }
            return true;
        }

        public void AddOid(string oid) {
            // OIDs are deduplicated by OidValue using case-sensitive string equality, so adding
            // "1.3.6" twice keeps one entry.
            if (!OidsList.Any(x => x.OidValue.Equals(oid)))
                OidsList.Add(new Oid(oid));
        }

        public Oid FindOid(string val) {
            foreach (var item in OidsList) {
                // Returns the first OID whose name or value equals val, or null if none does.
                if (item.Name.Equals(val) || item.OidValue.Equals(val))
                    return item;
            }
            return null;
        }

        public ObservableCollection<Rule> GetRules() {
            return Rules;
        }

        public ObservableCollection<UnitMonitor> GetMonitors() {
            return Monitors;
        }

        /// <summary>
        /// Returns the matched string itself, so this acts as a presence check for a trap event
        /// number; null means none was found.
        /// </summary>
        public string FindEventNumber(string val) {
            foreach (var item in Rules) {
                var trapEventRule = item as TrapEventRule;
                if (trapEventRule != null && trapEventRule.EventNumber.Equals(val)) {
                    return trapEventRule.EventNumber;
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike AddMonitor, this makes no duplicate check, so the same rule can be added twice.
        /// </summary>
        public void AddRule(Rule rule) {
            Rules.Add(rule);
        }

        public void RemovePerfRule(PerfRule perfRule) {
            if (Rules.Contains(perfRule))
                Rules.Remove(perfRule);
        }

        public void RemoveRule(Rule rule) {
            if (Rules.Contains(rule))
                Rules.Remove(rule);
        }

        public void AddMonitor(UnitMonitor unitMonitor) {
            if (!Monitors.Contains(unitMonitor))
                Monitors.Add(unitMonitor);
        }

        public void RemoveMonitor(UnitMonitor unitMonitor) {
            if (Monitors.Contains(unitMonitor))
                Monitors.Remove(unitMonitor);
        }
    }
}
