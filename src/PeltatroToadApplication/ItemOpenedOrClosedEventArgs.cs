/*
 * Event data naming the item that was opened or closed; the item is fixed at construction and
 * read-only.
 */
using System;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application
{
    public class ItemOpenedOrClosedEventArgs : EventArgs
    {
        private readonly ItemBase item;

        public ItemBase Item
        {
            get { return item; }
        }

        public ItemOpenedOrClosedEventArgs(ItemBase item)
        {
            this.item = item;
        }
    }
}
