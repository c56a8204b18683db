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
    public class RExternalEvent : IExternalEventHandler
    {
        private static Guid schemaGuid = new Guid("b7b267bf-ab7d-409c-88b9-51a46baed805");
        public static Boolean SameFilterCheck(IList<FabricationPart> parts, String filterName)
        {
            var rr = parts.GroupBy(fPart => fPart.ServiceName.ToString());      //Group as per the service present in the family part

            IEnumerable<String> src = rr.Select(groupRelementPart => groupRelementPart.Key);

            if (src.Count() == 2)
            {
                System.Windows.MessageBox.Show(src.FirstOrDefault());
            }
            return true;
        }
        public static List<FabricationPart> selem { get; set; }
        public RExternalEvent() { }
        public static string StartNumberTex { get; set; }
        public static Boolean Savetonumberchk { get; set; }
        public static Boolean Savetonoteschk { get; set; }
        public static Boolean Savetomarkchk { get; set; }
        public static bool TagItemChk { get; set; }
        public static bool ClearParam = false;
        public static bool SelectObjectsOrder { get; set; }
        public static List<Tuple<Element, string>> Samefilter { get; set; }
        public static List<ElementId> Pickorderint { get; set; }
        public static string SelectedDropBoxFilter { get; set; }

        List<SchemaFilternum> pollist = new List<SchemaFilternum>();
        #region Execute     
        /// <summary>
        /// This method is used for executing the start numbering button
        /// </summary>
        /// <param name="uiapp">It shows the UI Applications in revit</param>
        public void Execute(UIApplication uiapp)
        {
            Fill();

            var uidoc = uiapp.ActiveUIDocument;
            if (uidoc == null)
                return;
            var doc = uidoc.Document;
            String startnostring = StartNumberTex;            //Start Number stored in a variable startnostring                                                                                                                              
            int incb = 0;  //increment variable

            try           //try block catch all the exception present in the code
            {
                if (ClearParam)      //Clear Parameters button is true
                {
                    int incmes1;

                    incmes1 = 0;
                    using (Transaction tm = new Transaction(doc))   //Transaction are used to store the task of similar type  
                    {
                        tm.Start("Parameters Cleared");
                        foreach (var elemit in selem)     //Here all the family part are selenting and clearing the parameters
                        {
                            if (Savetonumberchk == true)
                            {
                                elemit.LookupParameter("Start Number").Set(String.Empty);
                                incmes1 = incmes1 + 1;
                            }

                            if (Savetonoteschk == true)
                            {
                                elemit.LookupParameter("Product Identifier").Set(String.Empty);
                                incmes1 = incmes1 + 1;
                            }
                            if (Savetomarkchk == true)
                            {
                                elemit.LookupParameter("Mark").Set(String.Empty);
                                incmes1 = incmes1 + 1;
                            }
                        }
                        tm.Commit();
                        pollist.Clear();
                    }
                    System.Windows.MessageBox.Show(Convert.ToString(incmes1) + "objects have been cleared.");
                }

                else
                {
                    using (TransactionGroup tg = new TransactionGroup(doc))
                    {
                        using (Transaction tm = new Transaction(doc))
                        {
                            tg.Start("Execute External Event for Renumbering");

                            if (SelectObjectsOrder)
                            {
                                List<ElementId> pickorderint = Pickorderint.ToList();
                                int incrementororder = 0;
                                while (incrementororder < Pickorderint.Count)
                                {
                                    tm.Start("code");
                                    doc.ActiveView.IsolateElementsTemporary(pickorderint.ToList());
                                    tm.Commit();
                                    uidoc.Selection.SetElementIds(new List<ElementId>());

                                    ElementId fi = uidoc.Selection.PickObject(ObjectType.Element, new SelFilter.AllFilter()).ElementId;
                                    Element h = doc.GetElement(fi);
                                    FabricationPart E1 = doc.GetElement(fi) as FabricationPart;
                                    tm.Start(h.Name);

                                    if (h != null)
                                    {
                                        if (Pickorderint.Count > 0)        //if selection is more than 0 
                                        {
                                            String incrtexor = Incr(startnostring, incrementororder);
                                            if (Savetonumberchk == true)
                                            {
                                                Parameter p = E1.LookupParameter("Start Number");
                                                p.Set(incrtexor);
                                            }
                                            if (Savetonoteschk == true)
                                            {
                                                E1.LookupParameter("Product Identifier").Set(incrtexor);
                                            }
                                            if (Savetomarkchk == true)
                                            { E1.LookupParameter("Mark").Set(incrtexor); }
                                            // If Tag Item is true, tag the Parameter
                                            if (TagItemChk == true)
                                            {
                                                BoundingBoxXYZ boundingBox = E1.get_BoundingBox(doc.ActiveView);
                                                XYZ min = boundingBox.Min;
                                                XYZ max = boundingBox.Max;
                                                XYZ location = min + 0.5 * (max - min);
                                                doc.Create.NewTag(doc.ActiveView, E1, false, TagMode.TM_ADDBY_CATEGORY, TagOrientation.Horizontal, location);
                                            }
                                            pickorderint.Remove(E1.Id);
                                        }
                                    }
                                    tm.Commit();
                                    incb = incb + 1;
                                    incrementororder = incrementororder + 1;
                                }
                            }


                            tm.Start("TM start");
                            doc.ActiveView.DisableTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate);
                            tm.Commit();

                            if (selem != null)        //if selection is not null
                            {
                                tm.Start("TM started");
                                foreach (var elemit in selem) //this loop increments the first number chosed
                                {
                                    String Incrtex;      //incremented string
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
                                var rr = Samefilter.GroupBy(fPart => fPart.Item2).AsParallel().AsOrdered();       //Group as per the service present in the family part
                                foreach (var elemit in rr)
                                {
                                    String Incrtexs11;      //incremented string
                                    Incrtexs11 = Incr(startnostring, incb);

                                    tm.Start("TM started");
                                    foreach (var elemit1 in elemit)
                                    {
                                        if (Savetonumberchk == true)
                                        {
                                            elemit1.Item1.LookupParameter("Start Number").Set(Incrtexs11);
                                        }
                                        if (Savetonoteschk == true)
                                        {
                                            elemit1.Item1.LookupParameter("Product Identifier").Set(Incrtexs11);
                                        }
                                        if (Savetomarkchk == true)
                                        {
                                            elemit1.Item1.LookupParameter("Mark").Set(Incrtexs11);
                                        }
                                        // If Tag Item is true, tag the Parameter
                                        if (TagItemChk == true)
                                        {
                                            BoundingBoxXYZ boundingBox = elemit1.Item1.get_BoundingBox(doc.ActiveView);
                                            XYZ min = boundingBox.Min;
                                            XYZ max = boundingBox.Max;
                                            XYZ location = min + 0.5 * (max - min);
                                            doc.Create.NewTag(doc.ActiveView, elemit1.Item1, false, TagMode.TM_ADDBY_CATEGORY, TagOrientation.Horizontal, location);
                                        }
                                    }
                                    tm.Commit();
                                    incb = incb + 1;
                                }
                            }

                            try
                            {
                                tg.IsFailureHandlingForcedModal = false;
                                String Incrtexg = Incr(startnostring, incb);
                                Set(doc, SelectedDropBoxFilter, Incrtexg);
                                pollist.Clear();
                                tg.Commit();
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
            if (text.Where(Char.IsDigit).Count() == 0)
            {
                TaskDialog.Show("Error", text);
                return String.Empty;
            }

            string arr = new string(text.Reverse().ToArray());
            string textpart = new string(arr.TakeWhile(x => !Char.IsDigit(x)).ToArray());
            string numArr = new string(arr.Skip(textpart.Length).TakeWhile(Char.IsDigit).Reverse().ToArray());
            string aa = numArr;
            int len10 = numArr.Length;
            int number = Convert.ToInt32(numArr);
            int len1 = len10 - number.ToString().Length;
            String str;
            int get_result = Convert.ToInt32(numArr) + increment;

            if (get_result > 0)
            {
                aa = numArr.Length == get_result.ToString().Length ? get_result.ToString() : new string('0', Math.Max(0, len10 - get_result.ToString().Length)) + get_result;
            }
            else
            {
                aa = numArr.Length == get_result.ToString().Length ? get_result.ToString() : new string('0', len1) + Math.Abs(get_result);
            }

            str = arr.Substring(textpart.Length + numArr.Length);

            StringBuilder builder = new StringBuilder();
            builder.Append(textpart);
            builder.Append(new string(aa.Reverse().ToArray()));
            builder.Append(str);

            return new string(builder.ToString().Reverse().ToArray());
        }
        private void Set(Document doc, String val, String valm)
        {
            Schema schema = Schema.Lookup(schemaGuid);
            if (schema == null)
            {
                SchemaBuilder idSchemaBuilder = new SchemaBuilder(schemaGuid);

                idSchemaBuilder.SetReadAccessLevel(AccessLevel.Vendor);
                idSchemaBuilder.SetWriteAccessLevel(AccessLevel.Vendor);
                idSchemaBuilder.SetSchemaName("STARTNUMARRAY1");
                idSchemaBuilder.AddMapField("StartNumArrays", typeof(String), typeof(String)).SetDocumentation("this method set the string");
                idSchemaBuilder.SetVendorId("VENDORID");
                schema = idSchemaBuilder.Finish();

                Entity ent12 = new Entity(schema);
                Field f12 = schema.GetField("StartNumArrays");
                IDictionary<String, String> SchemaDic = new Dictionary<String, String>();

                foreach (var item in pollist)
                {
                    SchemaDic.Add(item.Name, item.Value);
                }

                ent12.Set(f12, SchemaDic);
                Element el12 = new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_ProjectInformation).FirstOrDefault();

                using (Transaction tr = new Transaction(doc))
                {
                    tr.Start("DesignOption");
                    el12.SetEntity(ent12);
                    tr.Commit();
                }
            }

            Element el = new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_ProjectInformation).FirstOrDefault();

            if (el.GetEntitySchemaGuids().Contains(schemaGuid))
            {
                foreach (SchemaFilternum si in pollist)
                {
                    if (si.Name != val)
                    {
                        Entity entold = el.GetEntity(schema);
                        Field f = schema.GetField("StartNumArrays");

                        if (f != null)
                        {
                            entold.Get<IDictionary<String, String>>(f).TryGetValue(si.Name, out String eee);

                            si.Value = eee;

                        }
                    }
                }
            }
            // replace the list  with the dictionary
            Entity ent1 = new Entity(schema);
            Field f1 = schema.GetField("StartNumArrays");
            IDictionary<String, String> SchemaDic12 = new Dictionary<String, String>();

            foreach (var item in pollist)
            {
                if (item.Name != val)
                {
                    SchemaDic12.Add(item.Name, item.Value);
                }
                else
                {
                    SchemaDic12.Add(item.Name, valm);
                }
            }

            ent1.Set(f1, SchemaDic12);
            Element el22 = new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_ProjectInformation).FirstOrDefault();
            using (Transaction t1 = new Transaction(doc))
            {
                t1.Start("DesignOptionCode");
                el22.SetEntity(ent1);
                t1.Commit();
            }
        }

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
