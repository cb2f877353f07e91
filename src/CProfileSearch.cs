/*
 * Describes how a duplicate search chooses which properties to compare: an item filter plus one of
 * four selection modes, each backed by its own source of properties. GetSelectedProps maps the
 * current mode to that source for a given item type, and IsValid reports whether the mode has what
 * GetSelectedProps needs. CopyFrom copies every setting from another instance.
 */
using System;
using System.Linq;

namespace DuplicateRemover
{
    class CProfileSearch
    {
        /// <summary> What items from folder should we go through?
        /// </summary>
        public EItemsFilter ItemsFilter { get; set; }

        /// <summary> What duplicate properties should we select the duplicates by?
        /// </summary>
        public EPropsSelected Selected { get; set; }

        /// <summary> Duplicate properties propset.
        /// </summary>
        public EPropsetDR? Propset { get; set; }

        /// <summary> Duplicate properties based on custom properties
        /// </summary>
        public CCompareProperties CustomProps { get; private set; }

        //--------------------------------------------------------------------
        public CProfileSearch()
        {
            // Defaults select the default propset over all items, so a new instance is already
            // valid.
            ItemsFilter = EItemsFilter.All;
            Selected = EPropsSelected.Propset;
            Propset = EPropsetDR.Default;
            CustomProps = new CCompareProperties();
        }

        public void CopyFrom(CProfileSearch other)
        {
            ItemsFilter = other.ItemsFilter;
            Selected = other.Selected;
                       Propset = other.Propset;
            // CustomProps has a private setter, so the other instance's properties are copied into
            // this object's own collection instead of sharing its reference.
            CustomProps.CopyFrom(other.CustomProps);
        }

        public CCompareProperties GetSelectedProps(Redemption.rdoItemType eItemType)
        {
            switch (Selected)
            {
                case EPropsSelected.AllDK: return Props.GetProperties(eItemType, false);
                case EPropsSelected.DefaultDK: return Props.GetProperties(eItemType, true);
                // Casting a null Propset throws; IsValid returns false in that case, so it can be
                // checked first.
                case EPropsSelected.Propset: return PropsDR.GetPropsetProperties(eItemType, (EPropsetDR)Propset);
                case EPropsSelected.Custom: return CustomProps;
                default: throw new Exception("Invalid Selected");
            }
        }

        public bool IsValid
        {
            get
            {
                switch (Selected)
                {
                    case EPropsSelected.AllDK: return true;
                    case EPropsSelected.DefaultDK: return true;
                    case EPropsSelected.Propset: return Propset != null;
                    // Custom mode needs at least one property, and any undefined Selected value is
                    // invalid, matching the exception GetSelectedProps throws for it.
                    case EPropsSelected.Custom: return CustomProps.Count > 0;
                    default: return false;
                }
            }
        }
    }
}
