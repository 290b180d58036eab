/*
 * Holds the container and media items taken off a task before export, each item giving an id,
 * parent id, type and outcome, plus a free message.
 */
using System;
using System.Collections.Generic;

namespace Priveno.Net.Fp
{
    /// <summary>
    /// Subset of TaskDetails stripped off in preparation for export
    /// </summary>
    public class FpWeedList
    {
        /// <summary>
        /// Both lists start empty rather than null, so callers can add items without a null check.
        /// </summary>
        public FpWeedList()
        {
            ContainerItems = new List<FpWeedItem>();
            MediaItems = new List<FpWeedItem>();
        }

        public List<FpWeedItem> ContainerItems { get; set; }
        public List<FpWeedItem> MediaItems { get; set; }

        public string Message { get; set; }
    }

    /// <summary>
    /// Subset of a media item stripped off in preparation for export
    /// </summary>
    public class FpWeedItem
    {
        private decimal _itemId;
        private decimal _itemParentId;

        public FpWeedItem()
        {
        }

        /// <summary>
        /// Note the argument order: itemType comes before itemParentId.
        /// </summary>
        public FpWeedItem(decimal itemId, string itemType, decimal itemParentId, string outcome)
        {
            ItemId = itemId;
            ItemParentId = itemParentId;
            ItemType = itemType;
            Outcome = outcome;
        }

        /// <summary>
        /// The getter truncates toward zero while the setter stores the raw value, e.g. setting
        /// 12.7 reads back 12 and -3.9 reads back -3; ItemParentId behaves the same.
        /// </summary>
        public decimal ItemId { get => Math.Truncate(_itemId); set => _itemId = value; }
        public decimal ItemParentId { get => Math.Truncate(_itemParentId); set => _itemParentId = value; }
        public string ItemType { get; set; }
        public string Outcome { get; set; }
    }
}
