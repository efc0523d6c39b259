/*
 * Base for a button in the option picker; the picker sets optionPicker when it clones the button.
 * ChangeIcons puts one sprite on every Image in _icons and has no effect when the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UI.SidePanel
{
    public abstract class sp_optionPickerButton : MonoBehaviour {

        [System.NonSerialized]
        public sp_optionPicker optionPicker;

        [SerializeField]
        protected List<Image> _icons = new List<Image>();

        protected void ChangeIcons(Sprite image)
        {
            foreach (Image icon in _icons)
            {
                icon.sprite = image;
            }
        }

    } 
} // namespace
