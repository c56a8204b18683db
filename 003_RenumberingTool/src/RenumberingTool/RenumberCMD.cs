/*
 * A Revit external command that first requires an active license, then lets the user choose
 * fabrication services, gathers the parts picked for each checked service and hands them to the
 * application's form. It caches the command data statically, so CachedUiApp and CachedDoc work
 * only once Execute has run.
 */
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AssemblyLoading;

namespace RenumberingTool
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class RenumberCMD : IExternalCommand
    {
        /// <summary>
        /// CachedUiApp and CachedDoc dereference this, so they throw NullReferenceException before
        /// the first Execute.
        /// </summary>
        private static ExternalCommandData _cachedCmdData;
        public static UIApplication CachedUiApp => _cachedCmdData.Application;
        public static Document CachedDoc => CachedUiApp.ActiveUIDocument.Document;
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elemSet)
        {
            // An inactive license gets one StartLicenseCheck and a second test; if it is still
            // inactive, the command is cancelled before anything is cached.
            if (!Application.IsLicenseActive(Application.CurrentLicenseStatus))
            {
                Application.StartLicenseCheck();
                if (!Application.IsLicenseActive(Application.CurrentLicenseStatus))
                {
                    return Result.Cancelled;
                }
            }
            _cachedCmdData = cmdData;
            // the fabrication services to renumber, then their parts as the user picks them
            if (new LoadedServicesDiag(CachedDoc).ShowDialog() != true)
            {
                return Result.Cancelled;
            }
            // Parts are gathered service by service for checked services only, and picked
            // references whose element is not a FabricationPart are dropped by OfType.
            var selectedElements = LoadedServicesDiag.ServiceFilter.Where(s => s.IsChecked)
                .SelectMany(s => FabricationPartPicker.SelectByService(CachedUiApp.ActiveUIDocument.Selection, s.Name))
                .Select(r => CachedDoc.GetElement(r.ElementId)).OfType<FabricationPart>().ToList();
            Application.Instance.ShowForm(CachedUiApp, CachedDoc, selectedElements);
            return Result.Succeeded;
        }
    }
}
