/*
 * Revit command behind the About button: it checks the cached license status, starts one more
 * validation if that status is not active, and cancels unless the status is then active. On
 * success it caches the command data and shows a modal dialog built from this assembly.
 */
using Talnelia.Application.Utils;
using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RenumberingTool
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class AboutTool : IExternalCommand
    {
        private static ExternalCommandData _cachedCmdData;
        /// <summary>
        /// These accessors read _cachedCmdData, so using them before Execute has run throws a
        /// NullReferenceException.
        /// </summary>
        public static UIApplication CachedUiApp => _cachedCmdData.Application;
        public static Autodesk.Revit.ApplicationServices.Application CachedApp => CachedUiApp.Application;
        public static Document CachedDoc => CachedUiApp.ActiveUIDocument.Document;
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elemSet)
        {
            if ((int)Application.CurrentLicenseStatus != 4 && (int)Application.CurrentLicenseStatus != 7)
            {
                // This call returns at its first incomplete await, so the status re-read below can
                // still hold the earlier value.
                Application.StartLicenseCheck();
                if ((int)Application.CurrentLicenseStatus != 4)
                {
                    if ((int)Application.CurrentLicenseStatus != 7)
                    {
                        return Result.Cancelled;
                    }
                }
            }
            _cachedCmdData = cmdData;
            new AboutForm(Assembly.GetExecutingAssembly()).ShowDialog();
            return Result.Succeeded;
        }
    }
}
