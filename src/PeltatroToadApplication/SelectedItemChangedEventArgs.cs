/*
 * Carries the item involved in a selection change; it stays null when built with the parameterless
 * constructor.
 */
using System;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application
{
    public class SelectedItemChangedEventArgs : EventArgs 
    {

        /// <summary>
        /// Each read returns a new instance whose SelectedItem is null, so a change made to one is
        /// never seen through another.
        /// </summary>
        public static SelectedItemChangedEventArgs Empty
        {
            get
            {
                return new SelectedItemChangedEventArgs();
            }
        }

        public ItemBase SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                selectedItem = value;
            }
        }

        public SelectedItemChangedEventArgs()
        {
        }

        public SelectedItemChangedEventArgs(ItemBase selectedItem)
        {
            this.selectedItem = selectedItem;
        }

        private ItemBase selectedItem;
    }
}
