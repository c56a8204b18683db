/*
 * Drives a Revit window that collects renumbering settings for a set of fabrication parts and
 * hands them to an external event to carry out. The constructor fills the filter combo box and
 * records the parts and their ids. When parts are passed, it also shows any value stored for the
 * chosen filter in extensible storage on the project information element. The start and clear
 * buttons copy checkbox states, the start text and the selection into static fields on
 * RExternalEvent and then raise the event, and EventFinished resets the value box when the handler
 * reports completion. UnderLyingDataType builds, in parallel, one XParameterGroup per part with
 * its mark-plus-sequence key and comparison parameters, used by the view button and by same-number
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Threading;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.ExtensibleStorage;
using System.Windows;
using System.Threading.Tasks;
using Document = Autodesk.Revit.DB.Document;
using Element = Autodesk.Revit.DB.Element;
using WinForm = System.Windows.Forms;
using System.Linq;
using System.Threading;


namespace RenumberingTool
{
    public partial class RenumberTool : Window, IDisposable
    {
        public delegate void updatebar();

        #region Fields

        /// <summary>
        /// Set by Dispose, CancelClicked and Window_Closing, so IsDisposed reports true once the
        /// window has gone through any of those close paths.
        /// </summary>
        private bool _disposed = false;

        private readonly RExternalEvent _handler;
        /// <summary>
        /// Raise only queues _handler, and Revit calls it later in a valid API context, which is
        /// why settings travel through static RExternalEvent fields that are set just before each
        /// Raise.
        /// </summary>
        private readonly ExternalEvent _exEvent;
        private readonly Document _doc;

        private readonly UIDocument _uidoc;

        /// <summary>
        /// Parts passed in at construction; stays an empty list when none are given, so start,
        /// clear and view then work on nothing.
        /// </summary>
        private readonly List<FabricationPart> _selectedElements;
        /// <summary>
        /// Ids of _selectedElements in the order given, used for the count text and handed over as
        /// the pick order.
        /// </summary>
        private readonly List<ElementId> _selectedFabPartIds;
        /// <summary>
        /// Scratch list shared by Click_Ignore_Fields, which rebuilds it for the ignore window, and
        /// FeedInOtherParameters, which clears and refills it on every call.
        /// </summary>
        private readonly List<ParameterFilter> _columns;

        /// <summary>
        /// Items source of filterComboBox: index 0 is a blank entry, index 1 the sequence filter
        /// that the constructor selects when parts are passed, and SelectAllInView may append one
        /// more entry at the end.
        /// </summary>
        private readonly ObservableCollection<ParameterFilter> _filterItems;

        /// <summary>
        /// True when the last selection change happened while the drop-down was open, so the close
        /// handler knows to refresh once more.
        /// </summary>
        private bool newFilterSelected;

        #endregion

        #region XClasses

        /// <summary>
        /// Pairs a part with the parameters used to compare it and an ID built from its type's mark
        /// and sequence strings; instances sort by that ID.
        /// </summary>
        public class XParameterGroup : IComparable<XParameterGroup>
        {
            private Element element;
            /// <summary>
            /// Each tuple holds a label (an enum name or a filter name), the parameter found under
            /// it (null for the insulation marker) and a flag.
            /// </summary>
            private List<Tuple<string, Parameter, bool>> keyToCompare;
            private string id;

            public Element Element
            {
                get { return element; }
                set { element = value; }
            }

            public List<Tuple<string, Parameter, bool>> KeytoCompare
            {
                get { return keyToCompare; }
                set { keyToCompare = value; }
            }

            public string ID
            {
                get { return id; }
                set { id = value; }
            }

            /// <summary>
            /// Uses string.Compare, a culture-sensitive ordering in which a null ID sorts before
            /// any string; a null other throws when its ID is read.
            /// </summary>
            public int CompareTo(XParameterGroup other)
            {
                return string.Compare(ID, other.ID);
            }
        }

        #endregion

        #region ComboBoxStringItems
        public class ComboBoxItemString
        {
            public string ValueString { get; set; }
        }
        #endregion

        #region CodeBundling

        /// <summary>
        /// Buckets items by equality with the first member of each bucket and keeps buckets in
        /// first-seen order, so a, b, a, c, b yields {a, a}, {b, b}, {c}. Because this is an
        /// iterator, nothing runs until the result is enumerated, and each item is compared against
        /// every existing bucket head.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> Group<T>(IEnumerable<T> items) where T : IEquatable<T>
        {
            var list = new List<IList<T>>();
            foreach (var item in items)
            {
                var added = false;
                foreach (var subList in list)
                {
                    if (subList[0].Equals(item))
                    {
                        subList.Add(item);
                        added = true;
                        break;
                    }
                }

                if (added) { continue; }
                var newList = new List<T> { item };
                list.Add(newList);
            }

            foreach (var subList in list)
            {
                yield return subList;
            }
        }

        #endregion

        #region CTor
        /// <summary>
        /// Constructor
        /// </summary>
        public RenumberTool(Document doc, ExternalEvent exEvent, RExternalEvent handler,
                            List<FabricationPart> selectedElements = null)
        {
            // Taken from the cached UI application's active document, separately from the doc
            // argument.
            _uidoc = RenumberCMD.CachedUiApp.ActiveUIDocument;
            _selectedElements = new List<FabricationPart>();
            _selectedFabPartIds = new List<ElementId>();
            _columns = new List<ParameterFilter>();
            _filterItems = new ObservableCollection<ParameterFilter>();
            newFilterSelected = false;

            InitializeComponent();
            _doc = doc;
            // Subscribes to the static completion event so the window can reset its inputs after
            // the handler has run.
            FinishedEventHander.Event += EventFinished;
            _handler = handler;
            _exEvent = exEvent;

            // The blank first entry is the default selection when no parts are passed.
            _filterItems.Add(new ParameterFilter {Name = "", ID = string.Empty, IsChecked = false});
            _filterItems.Add(new ParameterFilter { Name = PublicValues.ThisVersionFeatures.APSequenceTitle, ID = PublicValues.ThisVersionFeatures.APSequenceParameterID 
                , IsChecked = false });
            _filterItems.Add(new ParameterFilter { Name = PublicValues.ThisVersionFeatures.APLineTitle, ID = PublicValues.ThisVersionFeatures.APLineParameterID
                , IsChecked = false});
            _filterItems.Add(new ParameterFilter { Name = PublicValues.ThisVersionFeatures.APBayTitle, ID = PublicValues.ThisVersionFeatures.APBayParameterID
                , IsChecked = false});
            _filterItems.Add(new ParameterFilter
            {
                Name = PublicValues.ThisVersionFeatures.APLevelTitle,
                ID = PublicValues.ThisVersionFeatures.APLevelParameterID,
                IsChecked = false
            });
            _filterItems.Add(new ParameterFilter
            {
                Name = PublicValues.ThisVersionFeatures.APClassificationTitle,
                ID = PublicValues.ThisVersionFeatures.ClassificationParameterID,
                IsChecked = false
            });
            _filterItems.Add(new ParameterFilter
            {
                Name = PublicValues.ThisVersionFeatures.PackageTitle,
                ID = PublicValues.ThisVersionFeatures.PackageParameterId,
                IsChecked = false
            });
            _filterItems.Add(new ParameterFilter {
                Name = PublicValues.ThisVersionFeatures.APFamilyTitle,
                ID = PublicValues.ThisVersionFeatures.APFamilyParameterID,
                IsChecked = false
            });
            _filterItems.Add(new ParameterFilter {
                Name = PublicValues.ThisVersionFeatures.APProductTitle,
                ID = PublicValues.ThisVersionFeatures.APProductParameterID,
                IsChecked = false
            });
            _filterItems.Add(new ParameterFilter {
                Name =PublicValues.ThisVersionFeatures.APSertialTitle,
                ID = PublicValues.ThisVersionFeatures.APSerialParameterID,
                IsChecked = false
            });
            _filterItems.Add(new ParameterFilter {
                Name =PublicValues.ThisVersionFeatures.APLineDrawningTitle,
                ID = PublicValues.ThisVersionFeatures.APLineDrawningParameterID,
                IsChecked = false
            });
            _filterItems.Add(new ParameterFilter {
                Name =PublicValues.ThisVersionFeatures.APFieldSequenceTitle,
                ID = PublicValues.ThisVersionFeatures.APFieldSequenceParameterId,
                IsChecked = false
            });

            // Handlers are detached while the source and index are set, so the programmatic
            // selection does not call UpdateParamValues; they are reattached for user changes.
            filterComboBox.SelectionChanged -= FilterDropBox_SelectionChanged;
            filterComboBox.DropDownClosed -= FilterDropBox_DropDownClosed;
            filterComboBox.ItemsSource = _filterItems;
            filterComboBox.SelectedIndex = 0;
            filterComboBox.SelectionChanged += FilterDropBox_SelectionChanged;
            filterComboBox.DropDownClosed += FilterDropBox_DropDownClosed;
            
            // With parts passed, the sequence filter at index 1 is preselected, again with
            // handlers detached, and is also pushed to RExternalEvent.SelectedDropBoxFilter. The
            // stored value is then loaded explicitly, because no selection handler fired.
            if (selectedElements != null)
            {
                _selectedElements = selectedElements;
                filterComboBox.SelectionChanged -= FilterDropBox_SelectionChanged;
                filterComboBox.DropDownClosed -= FilterDropBox_DropDownClosed;
                filterComboBox.SelectedIndex = 1;
                RExternalEvent.SelectedDropBoxFilter = PublicValues.ThisVersionFeatures.APSequenceParameterID;
                filterComboBox.SelectionChanged += FilterDropBox_SelectionChanged;
                filterComboBox.DropDownClosed += FilterDropBox_DropDownClosed;
                foreach (var selE in _selectedElements)
                {
                    _selectedFabPartIds.Add(selE.Id);
                }
                // The count text is the number of ids followed by a fixed suffix, so five parts
                // give "5" plus objectsSelected.
                countTextBlock.Text = _selectedFabPartIds.Count().ToString()
                                           + PublicValues.ThisVersionFeatures.objectsSelected;

                ShowStoredParameterValue();
            }
            else {
                countTextBlock.Text = PublicValues.ThisVersionFeatures.NothingSelected;
            }
        }
        #endregion

        #region IsDisposed
        /// <summary>
        /// Is Disposed
        /// </summary>
        public bool IsDisposed
        {
            get { return _disposed; }
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Guarded so that a second call does nothing; with disposing true the window is also
            // closed.
            if (!_disposed)
            {
                if (disposing)
                {
                    Close();
                }

                _disposed = true;
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        #region Set Appropriate Focus
        /// <summary>
        /// This is an attempt to keep the focus from
        /// backing away when using zoom et al
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Deactivated(object sender, EventArgs e)
        {
            // Setting Topmost whenever the window loses activation keeps it above Revit while the
            // user zooms or pans there; nothing here sets it back to false.
            Topmost = true;
        }
        #endregion

        #region EventFinished

        /// <summary>
        /// Handler for the static completion event; only FinishedEventArg instances count, and
        /// other argument types are ignored.
        /// </summary>
        private void EventFinished(object sender, EventArgs e)
        {
            var finished = e as FinishedEventArg;

            if (finished != null)
            {
                // Clears the start value so the next run needs fresh input, then refreshes the
                // count from the unchanged id list.
                parameterValueTextBox.Text = string.Empty;
                countTextBlock.Text = _selectedFabPartIds.Count().ToString()
                                           + PublicValues.ThisVersionFeatures.objectsSelected;
            }
        }

        #endregion

        #region BuildSelectedParams

        /// <summary>
        /// Rebuilds the eleven ignorable parameter entries, all unchecked, and shows them in a
        /// modal RenumberFilterWindow owned by this window.
        /// </summary>
        private void Click_Ignore_Fields(object sender, RoutedEventArgs e)
        {

             #region IngonreListSetup
            _columns.Clear();
            _columns.Add(new ParameterFilter { Name = PublicValues.ThisVersionFeatures.APAreaIDTitle, ID = PublicValues.ThisVersionFeatures.APAreaIDsName, IsChecked = false });
            _columns.Add(new ParameterFilter { Name = PublicValues.ThisVersionFeatures.APAreaTitle, ID = PublicValues.ThisVersionFeatures.APAreaParameterID, IsChecked = false });
            _columns.Add(new ParameterFilter { Name = PublicValues.ThisVersionFeatures.APSheetTitle, ID = PublicValues.ThisVersionFeatures.APSheetParameterID, IsChecked = false });
            _columns.Add(new ParameterFilter { Name = PublicValues.ThisVersionFeatures.APServiceTitle, ID = PublicValues.ThisVersionFeatures.APServiceParameterID, IsChecked = false });
            _columns.Add(new ParameterFilter { Name = PublicValues.ThisVersionFeatures.APStatusTitle, ID = PublicValues.ThisVersionFeatures.APStatusParameterID, IsChecked = false });
            _columns.Add(new ParameterFilter { Name = PublicValues.ThisVersionFeatures.POTitle, ID = PublicValues.ThisVersionFeatures.POParameterID, IsChecked = false });
            _columns.Add(new ParameterFilter { Name = PublicValues.ThisVersionFeatures.APCommentsTitle, ID = PublicValues.ThisVersionFeatures.APCommentsParameterID, IsChecked = false });
            _columns.Add(new ParameterFilter { Name = PublicValues.ThisVersionFeatures.APNotesTitle, ID = PublicValues.ThisVersionFeatures.APNotesParameterID, IsChecked = false });
            _columns.Add(new ParameterFilter { Name = PublicValues.ThisVersionFeatures.APSpoolTitle, ID = PublicValues.ThisVersionFeatures.APSpoolParameterID, IsChecked = false });
            _columns.Add(new ParameterFilter { Name = PublicValues.ThisVersionFeatures.APTextboxTitle, ID = PublicValues.ThisVersionFeatures.APTextboxParameterID, IsChecked = false });
            _columns.Add(new ParameterFilter { Name = PublicValues.ThisVersionFeatures.APInsulationTitle, ID = PublicValues.ThisVersionFeatures.APInsulationParameterID, IsChecked = false });
            #endregion

            var iWindow = new RenumberFilterWindow(_columns)
            {
                Owner = this
            };

            iWindow.ShowDialog();
        }

        /// <summary>
        /// Returns the parameters to compare parts on, which is nothing unless
        /// RenumberFilterWindow.IgnoreList holds at least 11 entries, the count Click_Ignore_Fields
        /// builds. Otherwise every entry left unchecked is copied and six fixed entries are
        /// appended, so 11 entries with 3 checked give 8 copies plus 6 fixed, 14 in all. An entry
        /// can appear twice if one of the fixed ones was also left unchecked.
        /// </summary>
        private List<ParameterFilter> FeedInOtherParameters()
        {

            // Clearing first makes the returned list reflect only the current IgnoreList, not an
            // earlier call.
            _columns.Clear();
            if (RenumberFilterWindow.IgnoreList.Count >= 11)
            {
                foreach (var item in RenumberFilterWindow.IgnoreList)
                {
                    if (!item.IsChecked)
                    {
                        _columns.Add(new ParameterFilter { Name = item.Name, ID = item.ID, IsChecked = item.IsChecked });
                    }
                }

                _columns.Add(new ParameterFilter { Name = PublicValues.ThisVersionFeatures.APAreaIDTitle, ID = PublicValues.ThisVersionFeatures.APAreaIDsName, IsChecked = false });
                _columns.Add(new ParameterFilter { Name = PublicValues.ThisVersionFeatures.APAreaTitle, ID = PublicValues.ThisVersionFeatures.APAreaParameterID, IsChecked = false });
                _columns.Add(new ParameterFilter { Name = PublicValues.ThisVersionFeatures.APSheetTitle, ID = PublicValues.ThisVersionFeatures.APSheetParameterID, IsChecked = false });
                _columns.Add(new ParameterFilter { Name = PublicValues.ThisVersionFeatures.APServiceTitle, ID = PublicValues.ThisVersionFeatures.APServiceParameterID, IsChecked = false });
                _columns.Add(new ParameterFilter { Name = PublicValues.ThisVersionFeatures.POTitle, ID = PublicValues.ThisVersionFeatures.POParameterID, IsChecked = false });
                _columns.Add(new ParameterFilter { Name = PublicValues.ThisVersionFeatures.APSpoolTitle, ID = PublicValues.ThisVersionFeatures.APSpoolParameterID, IsChecked = false });
            }

            return _columns;
        }


        #endregion

        #region SetupDataForEvent

        /// <summary>
        /// Builds one XParameterGroup per part while a progress dialog is shown, and returns an
        /// empty list when parameterValueTextBox is empty. Parts are processed with
        /// Parallel.ForEach, so the result order need not match the selection order; only adding to
        /// the shared result list is locked.
        /// </summary>
        private List<XParameterGroup> UnderLyingDataType(List<FabricationPart> selEles)
        {
            // ToList copies the shared _columns, so later changes to that field do not reach the
            // parallel loop.
            var selectedParams = FeedInOtherParameters().ToList();

            var numberThreadsCompleted = 0;
            // Total used as the progress denominator; with no parts the loop runs no iterations,
            // so it is never divided by.
            var numberThreads = selEles.Count();

            var admDialog = new DialogDisp();
            admDialog.Show();
            var elemList = new List<XParameterGroup>();

            try
            {
                // An empty start value skips the whole build, so the dialog just opens and closes
                // and an empty list is returned.
                if (parameterValueTextBox.Text.Count() > 0)
                {
                    Parallel.ForEach(selEles, selEle =>
                    {
                        #region setup
                        // Local to one part, so only this iteration touches it.
                        var elemMarkAndSequence = new List<Tuple<string, Parameter, bool>>();
                        var elemTypeId = selEle.GetTypeId();
                        var elemType = _doc.GetElement(elemTypeId) as ElementType;
                        // Filled only by the type scan below; both must be found before any
                        // comparison parameters are gathered.
                        Parameter markNmbrEleType = null;
                        Parameter seqNmbrEleType = null;
                        var listBip = new List<BuiltInParameter>();
                        var typeListBip = new List<BuiltInParameter>();
                        #endregion

                        #region getParamsFromElementAndElementType

                        // Probes every BuiltInParameter value on both the part and its type and
                        // keeps those that resolve; when elemType is null the type list stays
                        // empty.
                        foreach (BuiltInParameter oBip in Enum.GetValues(typeof(BuiltInParameter)))
                        {
                            var paramE = selEle.get_Parameter(oBip);
                            var paramElemT = elemType?.get_Parameter(oBip);

                            if (paramE != null)
                            {
                                listBip.Add(oBip);
                            }

                            if (paramElemT != null)
                            {
                                typeListBip.Add(oBip);
                            }
                        }
                        #endregion

                        #region SetEleTypeMarkAndSeqNumber

                        // Picks the type's mark and sequence parameters by comparing each enum
                        // name with the configured names; each match is added with its flag set to
                        // true.
                        foreach (var oBip in typeListBip.AsParallel())
                        {
                            var paramElemT = elemType.get_Parameter(oBip);

                            if (oBip.ToString() == PublicValues.ThisVersionFeatures.APMarkIDsName)
                            {
                                markNmbrEleType = paramElemT;
                                elemMarkAndSequence.Add(
                                    new Tuple<string, Parameter, bool>(oBip.ToString(), paramElemT, true));
                            }

                            if (oBip.ToString() == PublicValues.ThisVersionFeatures.APSeqencesIDs)
                            {
                                seqNmbrEleType = paramElemT;
                                elemMarkAndSequence.Add(
                                    new Tuple<string, Parameter, bool>(oBip.ToString(), paramElemT, true));
                            }
                        }

                        #endregion

                        #region FilterUnwanted

                        // Comparison parameters are gathered only when the type has both a mark
                        // and a sequence parameter; otherwise KeytoCompare holds just whichever of
                        // the two was found, if any.
                        if (markNmbrEleType != null && seqNmbrEleType != null)
                        {
                            // Only unchecked filters are used, and for each one every parameter
                            // present on the part is scanned.
                            foreach (var oPa in selectedParams.AsParallel())
                            {
                                if (!oPa.IsChecked)
                                {
                                    foreach (BuiltInParameter bip in listBip)
                                    {
                                        var parameterOfSelE = selEle.get_Parameter(bip);

                                        // For an insulation-category part that has insulation and
                                        // whose connector with id 0 is round, the insulation
                                        // filter adds a marker with no parameter. The marker
                                        // repeats once per scanned parameter, and the later
                                        // grouping keeps only one.
                                        if (oPa.ID == PublicValues.ThisVersionFeatures.APInsulationParameterID) {
                                            if (selEle.Category.Name == "Insulation")
                                            {
                                                if (selEle.HasInsulation) {
                                                    if (selEle.ConnectorManager.Connectors.Size > 0)
                                                    {
                                                        if (selEle.ConnectorManager.Lookup(0).Shape == ConnectorProfileType.Round)
                                                        {
                                                            elemMarkAndSequence.Add(new Tuple<string, Parameter, bool>(oPa.ID, null, true));
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // A part parameter whose enum name equals the filter ID is
                                        // stored under the filter's display name with the filter's
                                        // IsChecked value, which is false here.
                                        if (bip.ToString() == oPa.ID)
                                        {
                                            elemMarkAndSequence.Add(new Tuple<string, Parameter, bool>(oPa.Name, parameterOfSelE, oPa.IsChecked));
                                        }

                                        // The classification, family, part type, serial and other
                                        // parameters are added under their enum names for any
                                        // unchecked filter, so they repeat once per filter until
                                        // grouping removes the duplicates.
                                        if (bip.ToString() == PublicValues.ThisVersionFeatures.APClassificationName) {
                                            elemMarkAndSequence.Add(new Tuple<string, Parameter, bool>(PublicValues.ThisVersionFeatures.APClassificationName, parameterOfSelE, oPa.IsChecked));
                                        }

                                        if (bip.ToString() == PublicValues.ThisVersionFeatures.APFamilyName) {
                                            elemMarkAndSequence.Add(new Tuple<string, Parameter, bool>(PublicValues.ThisVersionFeatures.APFamilyName, parameterOfSelE, oPa.IsChecked));
                                        }

                                        if (bip.ToString() == PublicValues.ThisVersionFeatures.APPartTypeName) {
                                            elemMarkAndSequence.Add(new Tuple<string, Parameter, bool>(PublicValues.ThisVersionFeatures.APPartTypeName, parameterOfSelE, oPa.IsChecked));
                                        }

                                        if (bip.ToString() == PublicValues.ThisVersionFeatures.APSerialName) {
                                            elemMarkAndSequence.Add(new Tuple<string, Parameter, bool>(PublicValues.ThisVersionFeatures.APSerialName, parameterOfSelE, oPa.IsChecked));
                                        }

                                        if (bip.ToString() == PublicValues.ThisVersionFeatures.APOtherName) {
                                            elemMarkAndSequence.Add(new Tuple<string, Parameter, bool>(PublicValues.ThisVersionFeatures.APOtherName, parameterOfSelE, oPa.IsChecked));
                                        }
                                    }
                                }
                            }
                        }
                        #endregion

                        lock (elemList)
                        {
                            // GroupBy on the label keeps the first tuple for each label, which
                            // collapses the duplicates from the loops. The ID joins mark and
                            // sequence text, with a missing parameter or null value adding
                            // nothing, so mark "A" and sequence "12" give "A12".
                            elemList.Add(new XParameterGroup
                            { Element = selEle, KeytoCompare = elemMarkAndSequence.GroupBy(k => k.Item1).Select(k => k.First()).ToList(), ID = string.Concat(markNmbrEleType?.AsString(), seqNmbrEleType?.AsString()) });
                        }

                        // Interlocked keeps the completed count exact across worker threads.
                        Interlocked.Increment(ref numberThreadsCompleted);

                        // CheckAccess is true only for iterations running on the dispatcher's own
                        // thread, so only those update the bar and worker-thread iterations skip
                        // it.
                        if (Dispatcher.CheckAccess())
                        {
                            Dispatcher.Invoke(DispatcherPriority.Render, new ThreadStart(() =>
                            {
                                // Integer percent: 3 of 8 parts done gives 300 / 8 = 37.
                                var progressPercent = (numberThreadsCompleted * 100) / numberThreads;
                                admDialog.UpdateProgressBar(progressPercent);
                            }));
                        }
                    });

                    // The final update sets 100 no matter which iterations reported progress.
                    admDialog.UpdateProgressBar(100);
                }
            }
            finally
            {
                // The dialog is closed even when an iteration throws.
                admDialog.Close();
            }

            return elemList;
        }
        #endregion

        #region Dialog_Key_Press

        /// <summary>
        /// Marks the window disposed before closing, so IsDisposed is already true while Close
        /// runs.
        /// </summary>
        private void CancelClicked(object sender, RoutedEventArgs e)
        {
            _disposed = true;
            Close();
        }

        #endregion

        #region Click_Checkboxes_SameN


        /// <summary>
        /// Enables the same-number button and turns the order checkbox's enabled and checked states
        /// on or off together with this one. The null check skips the order checkbox while its
        /// field is not yet assigned.
        /// </summary>
        private void SameNChecked(object sender, RoutedEventArgs e)
        {
            sameNButton.IsEnabled = (bool) sameNCheckBox.IsChecked;
            if (selectObjectsOrderCheckBox != null)
            {
                selectObjectsOrderCheckBox.IsEnabled = (bool)sameNCheckBox.IsChecked;
                selectObjectsOrderCheckBox.IsChecked = (bool)sameNCheckBox.IsChecked;
            }
        }

        /// <summary>
        /// Disables the order option but leaves its check state alone; Start_Button ignores that
        /// state whenever same number is off.
        /// </summary>
        private void SameNUnChecked(object sender, RoutedEventArgs e)
        {
            sameNButton.IsEnabled = (bool) sameNCheckBox.IsChecked;
            if (selectObjectsOrderCheckBox != null)
            {
                selectObjectsOrderCheckBox.IsEnabled = (bool)sameNCheckBox.IsChecked;
            }
        }

        /// <summary>
        /// Syncs the order checkbox's enabled state once it loads, since the checked handlers skip
        /// it while it is null.
        /// </summary>
        private void SelectObjectsOrder_Loaded(object sender, RoutedEventArgs e)
        {
            selectObjectsOrderCheckBox.IsEnabled = (bool)sameNCheckBox.IsChecked;
        }

        #endregion

        #region Combo_Events


        /// <summary>
        /// Refreshes the shown value on every selection change and records whether the change came
        /// from the open drop-down.
        /// </summary>
        private void FilterDropBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var combo = (System.Windows.Controls.ComboBox) sender;
            newFilterSelected = combo.IsDropDownOpen;
            UpdateParamValues();
        }

        /// <summary>
        /// A selection made through the open drop-down refreshes once more on close; the flag is
        /// reset either way.
        /// </summary>
        private void FilterDropBox_DropDownClosed(object sender, System.EventArgs e)
        {
            if (newFilterSelected)
            {
                UpdateParamValues();
            }

            newFilterSelected = false;
        }

        #endregion

        #region Happens_During_Combo_Events

        /// <summary>
        /// The value box is cleared first, so a filter with no stored value leaves it empty rather
        /// than showing the previous filter's value.
        /// </summary>
        private void UpdateParamValues()
        {
            parameterValueTextBox.Text = string.Empty;
            ShowStoredParameterValue();
        }

        /// <summary>
        /// Reads the saved start value for the selected filter from the project information
        /// element. When that element carries an entity of the configured schema, the configured
        /// field is read as a string dictionary keyed by filter ID and a matching value is shown.
        /// With no entity, field or key, the box is left as it is.
        /// </summary>
        private void ShowStoredParameterValue()
        {
            var param = filterComboBox.SelectedItem as ParameterFilter;

            if (param.ID != null)
            {
                var schemaGuid = new Guid(PublicValues.ThisVersionFeatures.SchemaGuid);
                var paramName = param.ID;
                var element = new FilteredElementCollector(_doc)
                    .OfCategory(BuiltInCategory.OST_ProjectInformation)
                    .FirstOrDefault();

                if (element.GetEntitySchemaGuids().Contains(schemaGuid))
                {
                    var schema = Schema.Lookup(schemaGuid);
                    var entity = element.GetEntity(schema);
                    var field = schema.GetField(PublicValues.ThisVersionFeatures.SchemaFieldName);

                    if (field != null)
                    {
                        string myParamVal = null;
                        // TryGetValue leaves myParamVal null when the key is missing, which the
                        // next check relies on.
                        entity.Get<IDictionary<string, string>>(field).TryGetValue(paramName, out myParamVal);

                        if (myParamVal != null)
                        {
                            parameterValueTextBox.Text = myParamVal;
                        }
                    }
                }
            }
        }
        #endregion

        #region ViewClick

        /// <summary>
        /// Runs UnderLyingDataType as a task on the current synchronization context so it can read
        /// controls and show its dialog, then waits for it. If the task fails, each inner exception
        /// is shown in its own message box and groups stays empty.
        /// </summary>
        private void Click_View_Button(object sender, RoutedEventArgs e)
        {
            var scheduler = TaskScheduler.FromCurrentSynchronizationContext();
            var groups = new List<XParameterGroup>();
            var token = Task.Factory.CancellationToken;
            var task = Task.Factory.StartNew(() =>
            {
                groups = UnderLyingDataType(_selectedElements);
            }, token, TaskCreationOptions.None, scheduler);

            try
            {
                task.Wait();
            }
            catch (AggregateException ae)
            {
                foreach (var ex in ae.InnerExceptions)
                {
                    MessageBox.Show(ex.Message);
                }
            }

            task.Dispose();
            var viewElements = new ViewElements(groups);
            // The ViewElements window is created in every case but shown only when there are
            // groups.
            if (groups.Count > 0)
            {
                viewElements.Show();
            }
        }

        #endregion

        #region WindowClosing

        /// <summary>
        /// Any close, including one from the title bar, marks the window disposed.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _disposed = true;
        }

        #endregion

        #region SelectAllInView

        /// <summary>
        /// Appends the select-all filter as the last combo entry; because the source is an
        /// ObservableCollection, the combo picks it up.
        /// </summary>
        private void SelectAllInView_Checked(object sender, RoutedEventArgs e)
        {
            _filterItems.Add(new ParameterFilter
            {
                Name = PublicValues.ThisVersionFeatures.APSelectAllTitle,
                ID = PublicValues.ThisVersionFeatures.APSelectAllParameterID,
                IsChecked = false
            });

            if (filterComboBox != null)
            {
                filterComboBox.UpdateLayout();
            }
        }

        private void SelectAllInView_Unchecked(object sender, RoutedEventArgs e)
        {
            // If the select-all entry is selected, the selection first returns to the blank entry,
            // which fires the selection handler and refreshes the value box.
            if ((filterComboBox.SelectedItem as ParameterFilter).ID == PublicValues.ThisVersionFeatures.APSelectAllParameterID)
            {
                filterComboBox.SelectedIndex = 0;
            }

            // Removes the last entry, which is the one the checked handler appended as long as
            // nothing was added after it.
            _filterItems.RemoveAt(_filterItems.Count() - 1);

            if (filterComboBox != null)
            {
                filterComboBox.UpdateLayout();
            }
        }

        #endregion

        #region HelpClick

        /// <summary>
        /// Opens the configured help link through the shell when F1 is pressed; other keys are
        /// ignored.
        /// </summary>
        private void Help_Click(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.F1)
            {
                Process.Start(PublicValues.ThisVersionFeatures.HelpLink);
            }
        }

        #endregion

        #region ClearParametersChecked

        /// <summary>
        /// Requires at least one of the number, notes or mark targets to be checked, and otherwise
        /// shows a message and raises nothing. The chained checks stop at the first checked box.
        /// </summary>
        private void ClearParameters_Button_Click(object sender, RoutedEventArgs e)
        {
            var chkBox = saveToNumberCheckBox.IsChecked;
            if (chkBox != true)
            {
                chkBox = saveToNotesCheckBox.IsChecked;

                if (chkBox != true)
                {
                    chkBox = saveToMarkCheckBox.IsChecked;

                    if (chkBox != true)
                    {
                        WinForm.MessageBox.Show(PublicValues.ThisVersionFeatures.MessageClear);
                        return;
                    }
                }
            }

            // In clear mode the three target flags and the whole selection are handed over, and
            // the handler runs once Revit processes the raised event.
            RExternalEvent.ClearParam = true;
            RExternalEvent.Savetonumberchk = (bool)saveToNumberCheckBox.IsChecked;
            RExternalEvent.Savetonoteschk = (bool)saveToNotesCheckBox.IsChecked;
            RExternalEvent.Savetomarkchk = (bool)saveToMarkCheckBox.IsChecked;
            RExternalEvent.selem = _selectedElements;
            _exEvent.Raise();
        }

        #endregion

        #region StartClicked

        /// <summary>
        /// Copies every setting into RExternalEvent statics and raises the event, in one of three
        /// modes. Without same number, Samefilter is null and the selection goes in selem. With
        /// same number in pick order both are null and Pickorderint drives the run; with same
        /// number but not in order, Samefilter holds each part with its mark-plus-sequence ID and
        /// selem is null.
        /// </summary>
        private void Start_Button(object sender, RoutedEventArgs e)
        {
            var sameN = (bool)sameNCheckBox.IsChecked;
            // Short-circuiting means the order checkbox is read only when same number is on.
            var inOrder = sameN && (bool)selectObjectsOrderCheckBox.IsChecked;

            RExternalEvent.ClearParam = false;
            RExternalEvent.StartNumberTex = parameterValueTextBox.Text;
            RExternalEvent.Savetonumberchk = (bool)saveToNumberCheckBox.IsChecked;
            RExternalEvent.Savetonoteschk = (bool)saveToNotesCheckBox.IsChecked;
            RExternalEvent.Savetomarkchk = (bool)saveToMarkCheckBox.IsChecked;
            RExternalEvent.TagItemChk = (bool)optionCheckBox.IsChecked;
            RExternalEvent.SelectObjectsOrder = inOrder;
            RExternalEvent.Pickorderint = _selectedFabPartIds;
            // This path runs the parallel build synchronously, progress dialog included, and
            // yields an empty list when the start value is empty.
            RExternalEvent.Samefilter = sameN && !inOrder
                ? UnderLyingDataType(_selectedElements).Select(g => new Tuple<Element, string>(g.Element, g.ID)).ToList()
                : null;
            // Sent as the current combo entry's ID, replacing any value the constructor set.
            RExternalEvent.SelectedDropBoxFilter = (filterComboBox.SelectedItem as ParameterFilter).ID;
            RExternalEvent.selem = sameN ? null : _selectedElements;
            _exEvent.Raise();
        }

        #endregion
    }
}
