using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using Eir.Infrastructure;
using Eir.Tools;
using EirLibrary.Localization;
using EirLibrary.Model;

namespace Eir.GUI
{
    /// <summary>
    /// Tree node for a checkbox bound to a model flag. IsChecked is null when the children are
    /// mixed.
    /// </summary>
    public class PropertiesVM : NotifyPropertyBase
    {
        public enum EPropagationType
        {
            None,
            ParentToChildren,
            ChildrenToParent
        }

        public bool ChildrenToParentPropagation { get; set; } = true;
        public bool ParentToChildrenPropagation { get; set; } = true;

        // dependency injection
        private Action<bool> _modelSetter;
        private Func<bool> _modelGetter;

        private bool? _isChecked;

        public PropertiesVM() : this(null, null)
        {
            _isChecked = false;
        }

        public PropertiesVM(Action<bool> modelSetter, Func<bool> modelGetter, bool isChecked = false)
        {
            _isChecked = isChecked;

            _modelGetter = modelGetter;
            _modelSetter = modelSetter;
        }

        /// <summary>
        /// Binds straight to a PropertyModel's IsEnabled flag; the initial state follows the flag.
        /// </summary>
        public PropertiesVM(PropertyModel propModel, bool isChecked = false) : this((v) => propModel.IsEnabled = v, () => propModel.IsEnabled, isChecked || propModel.IsEnabled)
        {          
            
        }

        public string Name { get; set; }
        public ObservableCollection<PropertiesVM> PropertiesList { get; set; }
        public PropertiesVM Parent { get; set; }
        
        public bool? IsChecked
        {
            get
            {
                // When a getter is present, IsChecked always reads the model, so _isChecked serves
                // only for change detection and the state recompute.
                if (_modelGetter != null)
                    // get from linked model
                    return _modelGetter();
               

                return _isChecked;
            }
            set
            {
                SetIsChecked(value, ParentToChildrenPropagation, ChildrenToParentPropagation);
            }
        }

        public static ImageSource ShieldIcon { get; } = ShieldUAC.GetImageSource();

        public bool NeedsPrivilege { get; set; } = false;

        // since 'isChecked' field is private, we put this function in order to be able to
        // update it anywhere in the code
        private void SetIsChecked(bool? value, bool updateChildren, bool updateParent)
        {
            // This equality check also stops the loop between child and parent updates, and keeps
            // list-backed setters from adding duplicates.
            if(value == _isChecked)
            {
                return;
            }

            // update linked model
            _modelSetter?.Invoke(value ?? true);
            
            SetField(ref _isChecked, value, "IsChecked");  

            if (updateChildren && _isChecked != null && PropertiesList != null)
            {
                foreach (var subItem in this.PropertiesList)
                {
                    // Does not propagate back up to the parent, which is already recomputing its
                    // own state.
                    subItem.SetIsChecked(_isChecked, ParentToChildrenPropagation, false);
                }
            }
            if (updateParent && Parent != null && ChildrenToParentPropagation)
            {
                Parent.CheckState();
            }
        }


        // update the array in order to know what children need to be checked, carateful complexity
        public void CheckState()
        {
            // null is here to force initialization, it should never remain this value at the comparing part
            bool? prevState = null;
            for(int i = 0; i < PropertiesList.Count; i++)
            {
                if(i == 0)
                {
                    prevState = PropertiesList[i]._isChecked;
                } else if(prevState != PropertiesList[i]._isChecked)
                {
                    prevState = null;
                    break;
                }
            }

            SetIsChecked(prevState, false, true);
        }
    }
}
