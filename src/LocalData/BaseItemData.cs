/*
 * Holds the id, quantity and type shared by item rows. The dictionary constructor or ParseData
 * fills them from a string dictionary, and subclasses extend ParseData after calling the base
 * version. ItemType and SetItemType convert between the stored int and the ItemType enum.
 */
using System.Collections.Generic;
using UnityEngine;
using Data;

namespace LocalData
{
    public class BaseItemData {
        public string MyName;
        protected int id;
        protected int quantity;
        protected int type;

        public BaseItemData() {

        }

        public BaseItemData(Dictionary<string, string> data) {
            ParseData(data);
        }

        #region Parameter

        public virtual int Id {
            get {
                return id;
            }
            set {
            }
        }

        public virtual int Quantity {
            get {
                return quantity;
            }
            set {
            }
        }

        public virtual int Type {
            get {
                return type;
            }
            set {
            }
        }

        public virtual ItemType ItemType {
            get {
                try {
                    return (ItemType)Type;
                } catch {
                    return global::ItemType.None;
                }
            }
        }

        public void SetItemType(ItemType type) {
            try {
                this.type = (int)type;
            } catch {
                this.type = (int)global::ItemType.GEAR_NOMAL;
            }
        }

        #endregion

        /// <summary>
        /// Missing keys keep their earlier values. A malformed id or quantity makes int.Parse
        /// throw, while a malformed type is ignored and the previous type is kept.
        /// </summary>
        public virtual void ParseData(Dictionary<string, string> data) {
            if (data.ContainsKey("id")) {
                id = int.Parse(data["id"]);
            }
            if (data.ContainsKey("quantity")) {
                quantity = int.Parse(data["quantity"]);
            }
            if (data.ContainsKey("type")) {
                try {
                    type = int.Parse(data["type"]);
                } catch { 
                }
            }
        }

    }
}
