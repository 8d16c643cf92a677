/*
 * Wraps a Template for data binding. The constructor copies the template's values into properties
 * that raise change notification through SetProperty. Edits made through the view change only this
 * object, because the Template is not kept here.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model.Config;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    public class TemplateViewModel : ViewModel
    {
        #region Fields
        /// <summary>
        /// Backing fields for the notifying properties below; code should set the properties rather
        /// than these fields, or bindings will not hear the change.
        /// </summary>
        private int _id;
        private bool _isChecked;
        private string _name;
        private int _copies;
        private bool _copyPageBreak;
        private bool _save;
        #endregion
        #region Constructor
        /// <summary>
        /// MaxCopies is a plain property with no change notification, so replacing it later does
        /// not update bindings.
        /// </summary>
        public TemplateViewModel(Template template) 
        {
            this.Id = template.Id;
            this.IsChecked = template.IsChecked;
            this.Name = template.Name;
            this.Copies = template.Copies;
            // Only the array reference is assigned, so this view model and the template share one
            // array.
            this.MaxCopies = template.MaxCopies;
            this.CopyPageBreak = template.CopyPageBreak;
            this.Save = template.Save;
        }
        #endregion
        #region Properties
        public int Id
        {
            get { return this._id; }
            // The lambda names the property that SetProperty reports as changed; a renamed
            // property must also be renamed in its lambda.
            set { this.SetProperty(ref this._id, value, () => this.Id); }
        }
        public bool IsChecked
        {
            get { return this._isChecked; }
            set { this.SetProperty(ref this._isChecked, value, () => this.IsChecked); }
        }
        public string Name
        {
            get { return this._name; }
            set { this.SetProperty(ref this._name, value, () => this.Name); }
        }
        public int Copies
        {
            get { return this._copies; }
            set { this.SetProperty(ref this._copies, value, () => this.Copies); }
        }
        public int[] MaxCopies { get; set; }
        public bool CopyPageBreak
        {
            get { return this._copyPageBreak; }
            set { this.SetProperty(ref this._copyPageBreak, value, () => this.CopyPageBreak); }
        }
        public bool Save
        {
            get { return this._save; }
            set { this.SetProperty(ref this._save, value, () => this.Save); }
        }
        #endregion
    }
}
