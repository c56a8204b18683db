namespace RenumberingTool
{
    public static class PublicValues
    {
        /// <summary>The titles, messages and parameter ids of this version of the tool</summary>
        public static class ThisVersionFeatures
        {
            // where RExternalEvent keeps the next start number of each filter
            public const string SchemaGuid = "b7b267bf-ab7d-409c-88b9-51a46baed805";
            /// <summary>
            /// This must match the field of the schema already stored under SchemaGuid. Otherwise
            /// GetField finds nothing for existing documents.
            /// </summary>
            public const string SchemaFieldName = "StartNumArrays";

            public const string HelpLink = "https://www.talnelia.com/";
            /// <summary>
            /// The leading space is part of the text so it can follow a count directly.
            /// </summary>
            public const string objectsSelected = " objects selected";
            public const string NothingSelected = "Nothing selected";
            public const string MessageClear = "Check Save To Number, Save To Notes or Save To Mark to choose the parameters to clear.";

            // the filters: each keeps its start number under its id (the keys of RExternalEvent.Fill)
            public const string APSequenceTitle = "Sequence";
            /// <summary>
            /// Each id here must equal the matching name in RExternalEvent.Fill. Set matches stored
            /// numbers by name, so changing only one side loses that filter's number.
            /// </summary>
            public const string APSequenceParameterID = "ash20151510161133u1275";
            public const string APLineTitle = "Line";
            public const string APLineParameterID = "gr2015721210210878";
            public const string APBayTitle = "Bay";
            public const string APBayParameterID = "coo2015918123120667";
            public const string APLevelTitle = "Level";
            public const string APLevelParameterID = "ute2015103011453661";
            public const string APClassificationTitle = "Classification";
            public const string ClassificationParameterID = "sa2015101312217509";
            public const string PackageTitle = "Package";
            public const string PackageParameterId = "sto2015101313797758";
            public const string APFamilyTitle = "Family";
            public const string APFamilyParameterID = "se2015101314762293";
            public const string APProductTitle = "Product";
            public const string APProductParameterID = "htgre201510135242258u1275";
            public const string APSertialTitle = "Serial";
            public const string APSerialParameterID = "htgre201510136077699";
            public const string APLineDrawningTitle = "Line Drawing";
            public const string APLineDrawningParameterID = "and201410211855481u1275";
            public const string APFieldSequenceTitle = "Field Sequence";
            public const string APFieldSequenceParameterId = "an12015102110029753";
            public const string APSelectAllTitle = "Select All In View";
            public const string APSelectAllParameterID = "wast201512111283821u1275";

            // the parameters of the View grouping, by their BuiltInParameter names
            public const string APMarkIDsName = "ALL_MODEL_TYPE_MARK";
            public const string APSeqencesIDs = "FABRICATION_TYPE_SEQUENCE";
            public const string APClassificationName = "FABRICATION_PART_CLASSIFICATION";
            public const string APFamilyName = "ELEM_FAMILY_NAME_PARAM";
            public const string APPartTypeName = "ALL_MODEL_TYPE_NAME";
            public const string APSerialName = "FABRICATION_PART_SERIAL";
            public const string APOtherName = "FABRICATION_PART_OTHER";

            // the Ignore Fields, by their BuiltInParameter names
            public const string APAreaIDTitle = "Area ID";
            public const string APAreaIDsName = "FABRICATION_PART_AREA_ID";
            public const string APAreaTitle = "Area";
            /// <summary>
            /// Unlike the filter ids above, these "ParameterID" values are BuiltInParameter names,
            /// not storage keys.
            /// </summary>
            public const string APAreaParameterID = "FABRICATION_PART_AREA";
            public const string APSheetTitle = "Sheet";
            public const string APSheetParameterID = "FABRICATION_PART_SHEET";
            public const string APServiceTitle = "Service";
            public const string APServiceParameterID = "FABRICATION_SERVICE_NAME";
            public const string APStatusTitle = "Status";
            public const string APStatusParameterID = "FABRICATION_PART_STATUS";
            public const string POTitle = "PO Number";
            public const string POParameterID = "FABRICATION_PART_PO_NUMBER";
            public const string APCommentsTitle = "Comments";
            public const string APCommentsParameterID = "ALL_MODEL_INSTANCE_COMMENTS";
            public const string APNotesTitle = "Notes";
            public const string APNotesParameterID = "FABRICATION_PART_NOTES";
            public const string APSpoolTitle = "Spool";
            public const string APSpoolParameterID = "FABRICATION_PART_SPOOL";
            public const string APTextboxTitle = "Text";
            public const string APTextboxParameterID = "FABRICATION_PART_TEXT";
            public const string APInsulationTitle = "Insulation";
            public const string APInsulationParameterID = "FABRICATION_PART_INSULATION";
        }
    }
}
