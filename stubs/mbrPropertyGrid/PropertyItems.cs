// Stand-in for the mbrPropertyGrid library, written for the RadioNetworkEditor project.
// It is not the original library: it offers only what PropertyPanel and frmLocal use.
// This file holds the property items (pure data); the UI lives in PropertyGrid.cs.
using System;
using System.Globalization;
using DalleTro.RadioNetworkEngine;

namespace mbrPropertyGrid
{
    public enum DropDownStyleType { DropDown, DropDownList, DROPDOWNLIST = DropDownList }

    /// <summary>A category header; items are attached to it by its key (PropertyGrid.CategoryAdd).</summary>
    public class PropertyItemCategory
    {
        public PropertyItemCategory(string caption) { Caption = caption; }
        public string Caption { get; set; }
    }

    /// <summary>Base of every editable row.</summary>
    public abstract class PropertyItemGeneric
    {
        bool _enabled = true, _visible = true, _readOnly, _valid = true;
        internal PropertyGrid Owner;
        internal string CategoryKey;

        protected PropertyItemGeneric(string caption) { Caption = caption ?? ""; }

        public string Caption { get; }
        public string HelpCaption { get; set; }
        public string HelpText { get; set; }
        public object Tag { get; set; }
        public RadioAttribute TemplateAttribute { get; set; }
        /// <summary>Set when the user changed the value; cleared by the caller or by Apply.</summary>
        public bool Changed { get; set; }
        /// <summary>The value the item had before the last user edit.</summary>
        public object OldValue { get; protected set; }
        public bool Enabled { get => _enabled; set { _enabled = value; Touch(false); } }
        public bool ReadOnly { get => _readOnly; set { _readOnly = value; Touch(false); } }
        /// <summary>False shows the row as abnormal (red caption / text).</summary>
        public bool Valid { get => _valid; set { _valid = value; Touch(false); } }
        public bool Visible { get => _visible; set { if (_visible != value) { _visible = value; Touch(true); } } }

        /// <summary>The value as text; setting text that does not parse is ignored.</summary>
        public abstract string ValueString { get; set; }

        public void SetHelpCaptionText(string caption, string text) { HelpCaption = caption; HelpText = text; }

        protected void Touch(bool layout) => Owner?.OnItemTouched(this, layout);

        /// <summary>Applies text typed by the user: parses, validates, stores and raises ValueChanged.
        /// Returns false when the text is rejected.</summary>
        internal abstract bool CommitUserText(string text);
    }

    /// <summary>Typed value storage shared by the concrete items (gives each its ValueChangedHandle).</summary>
    public abstract class PropertyItemValue<T> : PropertyItemGeneric
    {
        public delegate void ValueChangedHandle(object sender, T value);
        /// <summary>Raised only when the user edits the value, not when the program sets it.</summary>
        public event ValueChangedHandle ValueChanged;

        T _value;

        protected PropertyItemValue(string caption, T value) : base(caption) { _value = value; OldValue = value; }

        public T Value { get => _value; set { _value = value; Touch(false); } }

        public override string ValueString
        {
            get => Convert.ToString(_value, CultureInfo.InvariantCulture) ?? "";
            set { if (TryParse(value, out T v)) Value = v; }
        }

        protected abstract bool TryParse(string text, out T value);
        protected virtual bool InRange(T value) => true;

        internal override bool CommitUserText(string text)
        {
            if (text == ValueString) return true;
            if (!TryParse(text, out T v) || !InRange(v)) return false;
            OldValue = _value;
            _value = v;
            Changed = true;
            ValueChanged?.Invoke(this, v);
            return true;
        }
    }

    public class PropertyItemString : PropertyItemValue<string>
    {
        public PropertyItemString(string caption, string value) : base(caption, value) { }
        public PropertyItemString(string caption, string value, string defaultValue) : base(caption, value) { }

        protected override bool TryParse(string text, out string value) { value = text ?? ""; return true; }
    }

    /// <summary>String item edited with a combo box; the choices are one "a|b|c" string.</summary>
    public class PropertyItemDropDownList : PropertyItemString
    {
        string _list;
        DropDownStyleType _style = DropDownStyleType.DropDown;

        public PropertyItemDropDownList(string caption, string value, string dropDownList)
            : base(caption, value) { _list = dropDownList ?? ""; }
        public PropertyItemDropDownList(string caption, string value, string defaultValue, string dropDownList)
            : base(caption, value, defaultValue) { _list = dropDownList ?? ""; }

        public string DropDownList { get => _list; set { _list = value ?? ""; Touch(false); } }
        /// <summary>DropDown lets the user type any text, DropDownList only picks from the list.</summary>
        public DropDownStyleType DropDownStyle { get => _style; set { _style = value; Touch(true); } }

        internal string[] Options => _list.Length == 0 ? new string[0] : _list.Split('|');

        /// <summary>Position of Value in the list (-1 if absent); setting picks that entry.</summary>
        public int ValueIndex
        {
            get => Array.IndexOf(Options, Value);
            set { string[] o = Options; if (value >= 0 && value < o.Length) Value = o[value]; }
        }
    }

    public class PropertyItemInt32 : PropertyItemValue<int>
    {
        int _min = int.MinValue, _max = int.MaxValue;

        public PropertyItemInt32(string caption, int value) : base(caption, value) { }
        public PropertyItemInt32(string caption, int value, int defaultValue) : base(caption, value) { }

        /// <summary>Range enforced on user edits (programmatic values are not checked); increment is unused.</summary>
        public void SetValidationRange(int min, int max, int increment) { _min = min; _max = max; }

        protected override bool TryParse(string text, out int value) =>
            int.TryParse((text ?? "").Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        protected override bool InRange(int value) => value >= _min && value <= _max;
    }

    public class PropertyItemUInt32 : PropertyItemValue<uint>
    {
        uint _min = uint.MinValue, _max = uint.MaxValue;

        public PropertyItemUInt32(string caption, uint value) : base(caption, value) { }

        /// <summary>Range enforced on user edits (programmatic values are not checked); increment is unused.</summary>
        public void SetValidationRange(uint min, uint max, uint increment) { _min = min; _max = max; }

        protected override bool TryParse(string text, out uint value) =>
            uint.TryParse((text ?? "").Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        protected override bool InRange(uint value) => value >= _min && value <= _max;
    }
}
