/*
 * Bindable row model for a settings-style list, whose Type chooses between a plain text cell, a
 * disclosure text cell and a switch cell. The DataTemplateSelector maps that Type to one of three
 * templates assigned to it. Changing IsOn on a row reports the row through its ChangeValue
 * callback.
 */
using System;
using Xamarin.Forms;
using ElvaFen.Forms.Common.Binding;

namespace ElvaFen.Forms.Models.CellItem
{
    public class CellItem : BindableBase
    {
        public enum CellType
        {
            TextCell = 0,
            TextDisclosureCell,
            SwitchCell
        }
        
        /// <summary>
        /// -1 marks an item whose Id was never assigned.
        /// </summary>
        private int _id = -1;

        public int Id
        {
            set { SetProperty(ref _id, value); }
            get { return _id; }
        }

        /// <summary>
        /// An unassigned Type defaults to TextCell, the enum's zero value.
        /// </summary>
        private CellType _type;

        public CellType Type
        {
            get { return _type; }
            set { SetProperty(ref _type, value); }
        }

        private string _automationId;

        public string AutomationId
        {
            set { SetProperty(ref _automationId, value); }
            get { return _automationId; }
        }

        public string _title;

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                SetProperty(ref _title, value);
            }
        }

        public Action<CellItem> _changeValue;
        public Action<CellItem> ChangeValue
        {
            get
            {
                return _changeValue;
            }
            set
            {
                SetProperty(ref _changeValue, value);
            }
        }

        /// <summary>
        /// get or set SwitchCell OnOff
        /// </summary>
        private bool _isOn;

        public bool IsOn
        {
            get
            {
                return _isOn;
            }
            set
            {
                SetProperty(ref _isOn, value);
                // Runs after every assignment, even one that leaves the value unchanged, because
                // SetProperty's result is not checked. Assign ChangeValue first if the callback
                // should see the initial value.
                ChangeValue?.Invoke(this);
            }
        }
    }

    public class CellItemDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TextCellTemplate { get; set; }
        public DataTemplate TextDisclosureCellTemplate { get; set; }
        public DataTemplate SwitchCellTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // A direct cast, so an item that is not a CellItem throws InvalidCastException.
            var cellItem = (CellItem)item;

            switch (cellItem.Type)
            {
                case CellItem.CellType.TextCell:
                    return TextCellTemplate;

                case CellItem.CellType.TextDisclosureCell:
                    return TextDisclosureCellTemplate;

                case CellItem.CellType.SwitchCell:
                    return SwitchCellTemplate;

                // An out-of-range Type value, for example (CellType)7, falls back to the plain
                // text template.
                default:
                    return TextCellTemplate;
            }
        }
    }
}
