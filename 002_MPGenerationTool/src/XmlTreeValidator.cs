/*
 * Walks the whole device tree and gathers every validation failure into one message instead of
 * stopping at the first. Validate checks the manifest first. Then, for each device, it checks the
 * device's own info, rules and unit monitors, followed by each component's info, rules and
 * monitors, using the owning device's index throughout. The private helpers return an empty string
 * on success or a resource message on failure, so an empty total means the tree is valid.
 */
using MPGenerationTool.Resources;
using System;
using System.Collections.ObjectModel;

namespace MPGenerationTool {
    public static class XmlTreeValidator {

        public static bool Validate(out string error) {
            error = string.Empty;

            error += ValidateManifest(CommonUtilities.FetchDevices().Manifest);
            foreach (var device in CommonUtilities.FetchDeviceList()) {
                // The index comes from IndexOf on the device list and is passed to every rule and
                // monitor check for this device and its components.
                int deviceIndex = CommonUtilities.FetchDeviceList().IndexOf(device);
                error += ValidateDeviceInfo(device);
                error += ValidateRules(device.MonitoringInfo.Rules, deviceIndex);
                error += ValidateUnitMonitors(device.MonitoringInfo.Monitors, deviceIndex);
                string componentError;
                foreach (var component in device.Components) {
                    componentError = ValidateComponentInfo(component);
                    if (!String.IsNullOrEmpty(componentError)) {
                        // The component name and incomplete tag are added here rather than in
                        // ValidateComponentInfo; the component's rules and monitors are still
                        // checked when its info fails.
                        error += componentError + component.Name + ToolResources.IncompleteTag + Environment.NewLine;
                    }
                    error += ValidateRules(component.MonitoringInfo.Rules, deviceIndex);
                    error += ValidateUnitMonitors(component.MonitoringInfo.Monitors, deviceIndex);
                }
            }
            if (String.IsNullOrEmpty(error)) {
                return true;
            }
            // The resolve-and-save note is appended only when some error was found.
            error += ToolResources.ResolveAndSave;
            return false;
        }

        private static string ValidateRules(ObservableCollection<Rule> rules, int deviceIndex) {
            string errorString = string.Empty;
            foreach (var rule in rules) {
                // Uses is checks, so subclasses of PerfRule are also validated; trap event rules
                // and any other rule types add no error.
                if (rule is TrapEventRule) {
                    continue;
                }
                if (rule is PerfRule) {
                    var perfRule = rule as PerfRule;
                    if (!perfRule.Validate(deviceIndex)) {
                        errorString += 
                            String.Format(ToolResources.IncompletePerfRuleInfo, rule.Name) + Environment.NewLine;
                    }
                }
            }
            return errorString;
        }

        private static string ValidateUnitMonitors(ObservableCollection<UnitMonitor> monitors, int deviceIndex) {
            string errorString = string.Empty;
            foreach (var unitMonitor in monitors) {
                if (!unitMonitor.Validate(deviceIndex)) {
                    errorString += 
                        String.Format(ToolResources.IncompleteUnitMonitorInfo, unitMonitor.Name) + Environment.NewLine;
                }
            }
            return errorString;
        }

        private static string ValidateManifest(ManifestInfo manifest) {
            if (manifest.ValidateProperties()) {
                return string.Empty;
            }
            return ToolResources.IncorrectManifestInfo;
        }

        private static string ValidateDeviceInfo(Device device) {
            if (device.ValidateDeviceInfo()) {
                return string.Empty;
            }
            return ToolResources.IncorrectDeviceInfo + device.Name +
                ToolResources.IncompleteTag + Environment.NewLine;
        }

        private static string ValidateComponentInfo(Component component) {
            if (component.ValidateComponentInfo()) {
                return string.Empty;
            }
            return ToolResources.IncorrectComponentInfo;
        }
    }
}
