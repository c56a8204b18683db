/*
 * Renumbers Revit fabrication parts when an external event fires. Execute reads the static options
 * and element lists set before the event is raised. It then either blanks the numbering parameters
 * or writes sequential values into Start Number, Product Identifier and/or Mark, optionally
 * tagging each element. Incr builds each value by adding an offset to the last run of digits in
 * the start text, keeping its zero padding, and one counter carries across all numbering phases so
 * the sequence has no restart. Afterwards Set stores the next unused number in a string map in
 * extensible storage on the Project Information element, keyed by the selected filter, and
 * FinishedEventHander is raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
namespace RenumberingTool
{
    /// <summary>
    /// Runs on Revit's API thread via IExternalEventHandler, so all inputs arrive through the
    /// static members below rather than as arguments to Execute.
    /// </summary>
    public class RExternalEvent : IExternalEventHandler
    {
        /// <summary>
        /// Identifies the extensible storage schema that Set looks up or creates; the same Guid
        /// must be used on every run so earlier stored values are found again.
        /// </summary>
        private static Guid schemaGuid = new Guid(PublicValues.ThisVersionFeatures.SchemaGuid);
        /// <summary>
        /// Groups the parts by service name and shows the first name only when exactly two distinct
        /// services are present; whatever the input, the result is always true.
        /// </summary>
        public static Boolean SameFilterCheck(IList<FabricationPart> parts, String filterName)
        {
            // GroupBy keeps the order in which each service name first appears, so FirstOrDefault
            // below is the service of the earliest part in the list.
            var services = parts.GroupBy(fPart => fPart.ServiceName.ToString());      //Group as per the service present in the family part

            IEnumerable<String> serviceNames = services.Select(service => service.Key);

            if (serviceNames.Count() == 2)
            {
                System.Windows.MessageBox.Show(serviceNames.FirstOrDefault());
            }
            return true;
        }
        /// <summary>
        /// Parts numbered in list order in the plain-selection phase, and the parts whose
        /// parameters are blanked when ClearParam is set.
        /// </summary>
        public static List<FabricationPart> selem { get; set; }
        public RExternalEvent() { }
        public static string StartNumberTex { get; set; }
        public static Boolean Savetonumberchk { get; set; }
        public static Boolean Savetonoteschk { get; set; }
        public static Boolean Savetomarkchk { get; set; }
        public static bool TagItemChk { get; set; }
        /// <summary>
        /// Chooses the clear path in Execute instead of numbering; Execute resets it to false only
        /// when the run reaches the end of its outer try block.
        /// </summary>
        public static bool ClearParam = false;
        /// <summary>
        /// When true, Execute first lets the user pick the elements of Pickorderint one by one, and
        /// the pick order sets their numbers.
        /// </summary>
        public static bool SelectObjectsOrder { get; set; }
        /// <summary>
        /// Element and key pairs; every element sharing a key receives the same number, and each
        /// distinct key takes the next number in sequence.
        /// </summary>
        public static List<Tuple<Element, string>> Samefilter { get; set; }
        public static List<ElementId> Pickorderint { get; set; }
        /// <summary>
        /// Key under which Set stores the next unused number in the extensible storage map.
        /// </summary>
        public static string SelectedDropBoxFilter { get; set; }

        /// <summary>
        /// Name and value pairs that become the entries of the stored map; Fill rebuilds it at the
        /// start of each Execute and it is cleared after use.
        /// </summary>
        List<SchemaFilternum> pollist = new List<SchemaFilternum>();
        #region Execute     
        /// <summary>
        /// This method is used for executing the start numbering button
        /// </summary>
        /// <param name="uiapp">It shows the UI Applications in revit</param>
        public void Execute(UIApplication uiapp)
        {
            // Resets pollist to its fixed keys with empty values before anything reads or writes
            // the stored map.
            Fill();

            var uidoc = uiapp.ActiveUIDocument;
            if (uidoc == null)
                return;
            var doc = uidoc.Document;
            String startnostring = StartNumberTex;            //Start Number stored in a variable startnostring                                                                                                                              
            // Offset passed to Incr for the next number; it is shared by the picked-order,
            // plain-selection and grouped phases, so the sequence continues from one phase to the
            // next.
            int incb = 0;  //increment variable

            try           //try block catch all the exception present in the code
            {
                if (ClearParam)      //Clear Parameters button is true
                {
                    int clearedCount;

                    // Counts each blanked parameter rather than each element, so one element with
                    // all three boxes checked adds 3.
                    clearedCount = 0;
                    using (Transaction tm = new Transaction(doc))   //Transaction are used to store the task of similar type  
                    {
                        tm.Start("Parameters Cleared");
                        foreach (var elemit in selem)     //Here all the family part are selenting and clearing the parameters
                        {
                            if (Savetonumberchk == true)
                            {
                                elemit.LookupParameter("Start Number").Set(String.Empty);
                                clearedCount = clearedCount + 1;
                            }

                            if (Savetonoteschk == true)
                            {
                                elemit.LookupParameter("Product Identifier").Set(String.Empty);
                                clearedCount = clearedCount + 1;
                            }
                            if (Savetomarkchk == true)
                            {
                                elemit.LookupParameter("Mark").Set(String.Empty);
                                clearedCount = clearedCount + 1;
                            }
                        }
                        tm.Commit();
                        pollist.Clear();
                    }
                    // The message has no space before "objects", so a count of 3 reads "3objects
                    // have been cleared.".
                    System.Windows.MessageBox.Show(Convert.ToString(clearedCount) + "objects have been cleared.");
                }

                else
                {
                    // Grouping the transactions lets the whole numbering run commit as one undo
                    // step; if an exception leaves the group uncommitted, disposing it rolls back
                    // the transactions committed inside it.
                    using (TransactionGroup tg = new TransactionGroup(doc))
                    {
                        using (Transaction tm = new Transaction(doc))
                        {
                            tg.Start("Execute External Event for Renumbering");

                            // Each pass isolates the still-unpicked elements, waits for one pick,
                            // and numbers it with the pass index, so the first pick gets the start
                            // number and the next gets start plus 1.
                            if (SelectObjectsOrder)
                            {
                                List<ElementId> pickorderint = Pickorderint.ToList();
                                int incrementororder = 0;
                                // The loop runs once per original entry, because it tests the
                                // unchanged Pickorderint count, not the shrinking local copy.
                                while (incrementororder < Pickorderint.Count)
                                {
                                    tm.Start("code");
                                    // Isolation needs its own committed transaction before
                                    // PickObject, because the user must see the view change while
                                    // the pick runs outside any open transaction.
                                    doc.ActiveView.IsolateElementsTemporary(pickorderint.ToList());
                                    tm.Commit();
                                    uidoc.Selection.SetElementIds(new List<ElementId>());

                                    // Cancelling the pick throws; the outer catch then shows the
                                    // message and the group is left uncommitted.
                                    ElementId pickedId = uidoc.Selection.PickObject(ObjectType.Element, new SelFilter.AllFilter()).ElementId;
                                    Element picked = doc.GetElement(pickedId);
                                    FabricationPart pickedPart = doc.GetElement(pickedId) as FabricationPart;
                                    tm.Start(picked.Name);

                                    if (picked != null)
                                    {
                                        if (Pickorderint.Count > 0)        //if selection is more than 0 
                                        {
                                            // Uses the loop index, not incb; the two stay equal
                                            // here because both start at 0 and each rises by 1 per
                                            // pass.
                                            String incrtexor = Incr(startnostring, incrementororder);
                                            if (Savetonumberchk == true)
                                            {
                                                Parameter p = pickedPart.LookupParameter("Start Number");
                                                p.Set(incrtexor);
                                            }
                                            if (Savetonoteschk == true)
                                            {
                                                pickedPart.LookupParameter("Product Identifier").Set(incrtexor);
                                            }
                                            if (Savetomarkchk == true)
                                            { pickedPart.LookupParameter("Mark").Set(incrtexor); }
                                            // If Tag Item is true, tag the Parameter
                                            if (TagItemChk == true)
                                            {
                                                BoundingBoxXYZ boundingBox = pickedPart.get_BoundingBox(doc.ActiveView);
                                                XYZ min = boundingBox.Min;
                                                XYZ max = boundingBox.Max;
                                                // Midpoint of the view bounding box, e.g. min
                                                // (0,0,0) and max (2,4,0) give a tag point of
                                                // (1,2,0).
                                                XYZ location = min + 0.5 * (max - min);
                                                doc.Create.NewTag(doc.ActiveView, pickedPart, false, TagMode.TM_ADDBY_CATEGORY, TagOrientation.Horizontal, location);
                                            }
                                            // Removing the picked id keeps it out of the isolation
                                            // set on the next pass.
                                            pickorderint.Remove(pickedPart.Id);
                                        }
                                    }
                                    tm.Commit();
                                    incb = incb + 1;
                                    incrementororder = incrementororder + 1;
                                }
                            }


                            // Ends the temporary hide/isolate left by the picked-order phase; this
                            // also runs when that phase was skipped.
                            tm.Start("TM start");
                            doc.ActiveView.DisableTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate);
                            tm.Commit();

                            if (selem != null)        //if selection is not null
                            {
                                tm.Start("TM started");
                                foreach (var elemit in selem) //this loop increments the first number chosed
                                {
                                    String Incrtex;      //incremented string
                                    // Continues from where the picked-order phase stopped: after 3
                                    // picks with start "A001", the first element here gets "A004".
                                    Incrtex = Incr(startnostring, incb);
                                    if (Savetonumberchk == true)
                                    {
                                        elemit.LookupParameter("Start Number").Set(Incrtex);
                                    }
                                    if (Savetonoteschk == true)
                                    {
                                        elemit.LookupParameter("Product Identifier").Set(Incrtex);
                                    }
                                    if (Savetomarkchk == true)
                                    {
                                        elemit.LookupParameter("Mark").Set(Incrtex);
                                    }
                                    // If Tag Item is true, tag the Parameter
                                    if (TagItemChk == true)
                                    {
                                        BoundingBoxXYZ boundingBox = elemit.get_BoundingBox(doc.ActiveView);
                                        XYZ min = boundingBox.Min;
                                        XYZ max = boundingBox.Max;
                                        XYZ location = min + 0.5 * (max - min);
                                        doc.Create.NewTag(doc.ActiveView, elemit, false, TagMode.TM_ADDBY_CATEGORY, TagOrientation.Horizontal, location);
                                    }
                                    incb = incb + 1;

                                }

                                tm.Commit();
                            }
                            if (Samefilter != null)
                            {
                                // AsOrdered keeps the groups in order of first key appearance, so
                                // keys "X","Y","X" give group X the current number and group Y the
                                // next one.
                                var groups = Samefilter.GroupBy(fPart => fPart.Item2).AsParallel().AsOrdered();       //Group as per the service present in the family part
                                foreach (var group in groups)
                                {
                                    String Incrtexs;      //incremented string
                                    // One number per group: every element in the group shares it,
                                    // and incb rises only after the group is committed.
                                    Incrtexs = Incr(startnostring, incb);

                                    tm.Start("TM started");
                                    foreach (var elemit in group)
                                    {
                                        if (Savetonumberchk == true)
                                        {
                                            elemit.Item1.LookupParameter("Start Number").Set(Incrtexs);
                                        }
                                        if (Savetonoteschk == true)
                                        {
                                            elemit.Item1.LookupParameter("Product Identifier").Set(Incrtexs);
                                        }
                                        if (Savetomarkchk == true)
                                        {
                                            elemit.Item1.LookupParameter("Mark").Set(Incrtexs);
                                        }
                                        // If Tag Item is true, tag the Parameter
                                        if (TagItemChk == true)
                                        {
                                            BoundingBoxXYZ boundingBox = elemit.Item1.get_BoundingBox(doc.ActiveView);
                                            XYZ min = boundingBox.Min;
                                            XYZ max = boundingBox.Max;
                                            XYZ location = min + 0.5 * (max - min);
                                            doc.Create.NewTag(doc.ActiveView, elemit.Item1, false, TagMode.TM_ADDBY_CATEGORY, TagOrientation.Horizontal, location);
                                        }
                                    }
                                    tm.Commit();
                                    incb = incb + 1;
                                }
                            }

                            try
                            {
                                // Lets failures raised while the group commits be handled without
                                // forcing a modal dialog.
                                tg.IsFailureHandlingForcedModal = false;
                                // incb has already passed the last number used, so this is the
                                // first unused number, which is saved so a later run can continue
                                // from it.
                                String Incrtexg = Incr(startnostring, incb);
                                Set(doc, SelectedDropBoxFilter, Incrtexg);
                                pollist.Clear();
                                tg.Commit();
                                // Raised only after the group commits; an exception in Set or the
                                // commit skips it and shows an error instead.
                                FinishedEventHander.RaiseEvent(this, new FinishedEventArg());
                            }
                            catch (Exception ex)
                            { TaskDialog.Show("Error", ex.Message); }
                        }
                    }
                }
                ClearParam = false;     //set  a clear paamter to zero 
            }
            catch (Exception ex)     //catch all exception
            { TaskDialog.Show("Error", ex.Message); }
        }
        #endregion
        /// <summary>
        /// Name Revit reports for this external event handler.
        /// </summary>
        public string GetName()
        {
            return "Execute External Event for Renumbering";
        }
        /// <summary>
        /// A method used to increment the text chosen just like Revit name of services
        /// </summary>
        /// <param name="text">start number</param>
        /// <param name="increment"> increment variable</param>
        /// <returns>returning the incremented text</returns>
        public static string Incr(string text, int increment) //here text is start number and increment is incb
        {
            // Without any digit there is nothing to increment, so the text is shown as an error
            // and an empty string is written to the parameters.
            if (text.Where(Char.IsDigit).Count() == 0)
            {
                TaskDialog.Show("Error", text);
                return String.Empty;
            }

            // Works on the reversed text so that the last digit run and the text after it can be
            // taken from the front.
            string arr = new string(text.Reverse().ToArray());
            // Non-digit suffix: for "P12-A" reversed to "A-21P" this is "A-".
            string textpart = new string(arr.TakeWhile(x => !Char.IsDigit(x)).ToArray());
            // The last run of digits in original order, here "12"; a run too long for int makes
            // Convert.ToInt32 throw an OverflowException.
            string numArr = new string(arr.Skip(textpart.Length).TakeWhile(Char.IsDigit).Reverse().ToArray());
            string numberText = numArr;
            int numberLength = numArr.Length;
            int number = Convert.ToInt32(numArr);
            // Count of leading zeros in the digit run, e.g. 2 for "009"; used only when the sum is
            // not positive.
            int zeroCount = numberLength - number.ToString().Length;
            String rest;
            // Offsets the digit run, e.g. "009" plus 2 gives 11.
            int result = Convert.ToInt32(numArr) + increment;

            if (result > 0)
            {
                // Left-pads with zeros back to the original width: 11 from "009" becomes "011"; a
                // sum wider than the run, such as "99" plus 1, keeps all its digits as "100".
                numberText = numArr.Length == result.ToString().Length ? result.ToString() : new string('0', Math.Max(0, numberLength - result.ToString().Length)) + result;
            }
            else
            {
                // For a sum of 0 the original leading zeros are restored, so "00" plus 0 stays
                // "00".
                numberText = numArr.Length == result.ToString().Length ? result.ToString() : new string('0', zeroCount) + Math.Abs(result);
            }

            // Text before the digit run in the original, still reversed; for "P12-A" it is "P".
            rest = arr.Substring(textpart.Length + numArr.Length);

            StringBuilder builder = new StringBuilder();
            builder.Append(textpart);
            builder.Append(new string(numberText.Reverse().ToArray()));
            builder.Append(rest);

            // Reversing back gives prefix, new digits and suffix in order: "P12-A" with increment
            // 1 becomes "P13-A", and "AB009" with increment 2 becomes "AB011".
            return new string(builder.ToString().Reverse().ToArray());
        }
        /// <summary>
        /// Writes the map on the Project Information element: key val gets valm, and every other
        /// pollist key keeps its previously stored value.
        /// </summary>
        private void Set(Document doc, String val, String valm)
        {
            // Schema.Lookup finds the schema already registered in the session; only when it is
            // missing is it built and an entity with the current pollist values written first.
            Schema schema = Schema.Lookup(schemaGuid);
            if (schema == null)
            {
                SchemaBuilder idSchemaBuilder = new SchemaBuilder(schemaGuid);

                idSchemaBuilder.SetReadAccessLevel(AccessLevel.Vendor);
                idSchemaBuilder.SetWriteAccessLevel(AccessLevel.Vendor);
                idSchemaBuilder.SetSchemaName("STARTNUMARRAY1");
                // A string-to-string map field; keys are the pollist names.
                idSchemaBuilder.AddMapField(PublicValues.ThisVersionFeatures.SchemaFieldName, typeof(String), typeof(String)).SetDocumentation("this method set the string");
                idSchemaBuilder.SetVendorId("VENDORID");
                schema = idSchemaBuilder.Finish();

                Entity entity = new Entity(schema);
                Field field = schema.GetField(PublicValues.ThisVersionFeatures.SchemaFieldName);
                IDictionary<String, String> SchemaDic = new Dictionary<String, String>();

                // Dictionary.Add throws on a repeated name, so pollist names must be distinct.
                foreach (var item in pollist)
                {
                    SchemaDic.Add(item.Name, item.Value);
                }

                entity.Set(field, SchemaDic);
                // Uses the first element in the Project Information category as the storage
                // holder; later lookups use the same query, so they read and write the same
                // element.
                Element projectInfo = new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_ProjectInformation).FirstOrDefault();

                using (Transaction tr = new Transaction(doc))
                {
                    tr.Start("DesignOption");
                    projectInfo.SetEntity(entity);
                    tr.Commit();
                }
            }

            Element el = new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_ProjectInformation).FirstOrDefault();

            // Copies the stored values of all keys except val back into pollist, so rebuilding the
            // map below does not erase them.
            if (el.GetEntitySchemaGuids().Contains(schemaGuid))
            {
                foreach (SchemaFilternum si in pollist)
                {
                    if (si.Name != val)
                    {
                        Entity entold = el.GetEntity(schema);
                        Field f = schema.GetField(PublicValues.ThisVersionFeatures.SchemaFieldName);

                        if (f != null)
                        {
                            // A key missing from the stored map leaves storedValue null, and that
                            // null is what is written back for it.
                            entold.Get<IDictionary<String, String>>(f).TryGetValue(si.Name, out String storedValue);

                            si.Value = storedValue;

                        }
                    }
                }
            }
            // replace the list  with the dictionary
            Entity newEntity = new Entity(schema);
            Field mapField = schema.GetField(PublicValues.ThisVersionFeatures.SchemaFieldName);
            // The map is rebuilt from pollist alone, so keys stored earlier that are not in
            // pollist are dropped when the new entity replaces the old one.
            IDictionary<String, String> newSchemaDic = new Dictionary<String, String>();

            // If val matches no pollist name, valm is not stored at all.
            foreach (var item in pollist)
            {
                if (item.Name != val)
                {
                    newSchemaDic.Add(item.Name, item.Value);
                }
                else
                {
                    newSchemaDic.Add(item.Name, valm);
                }
            }

            newEntity.Set(mapField, newSchemaDic);
            Element infoElement = new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_ProjectInformation).FirstOrDefault();
            using (Transaction tr = new Transaction(doc))
            {
                tr.Start("DesignOptionCode");
                infoElement.SetEntity(newEntity);
                tr.Commit();
            }
        }

        /// <summary>
        /// Defines the full fixed key set of the stored map, each with an empty value; Set relies
        /// on these names to carry values across runs.
        /// </summary>
        void Fill()
        {
            pollist.Clear();
            pollist.Add(new SchemaFilternum { Name = "ash20151510161133u1275", Value = "" });
            pollist.Add(new SchemaFilternum { Name = "gr2015721210210878", Value = "" });
            pollist.Add(new SchemaFilternum { Name = "coo2015918123120667", Value = "" });
            pollist.Add(new SchemaFilternum { Name = "ute2015103011453661", Value = "" });
            pollist.Add(new SchemaFilternum { Name = "sa2015101312217509", Value = "" });
            pollist.Add(new SchemaFilternum { Name = "sto2015101313797758", Value = "" });
            pollist.Add(new SchemaFilternum { Name = "se2015101314762293", Value = "" });
            pollist.Add(new SchemaFilternum { Name = "htgre201510135242258u1275", Value = "" });
            pollist.Add(new SchemaFilternum { Name = "htgre201510136077699", Value = "" });
            pollist.Add(new SchemaFilternum { Name = "and201410211855481u1275", Value = "" });
            pollist.Add(new SchemaFilternum { Name = "an12015102110029753", Value = "" });
            pollist.Add(new SchemaFilternum { Name = "wast201512111283821u1275", Value = "" });
            pollist.Add(new SchemaFilternum { Name = "wa201412352313311u1275", Value = "" });
            pollist.Add(new SchemaFilternum { Name = "sprin201512161398326u1275", Value = "" });
            pollist.Add(new SchemaFilternum { Name = "sprin2015121614223591u1275", Value = "" });
        }

    }
}
