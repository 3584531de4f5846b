using System;
using System.Collections.Generic;
using System.Text;
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Library.Items {
    /// <summary>
    /// An item a ship carries, equips, banks or sells. An item is a value: its kind, class, rank,
    /// required ship, rarity, durability and flags make it, the same values give the same shared
    /// instance (so lists find it by reference), and Code names it on the wire, for example
    /// "Weapon.0.3.None.Rare.100.0.0". Weapons, armor and storage have a rank (1..MaxRank); a
    /// higher rarity needs fewer equip points at the same rank (rank = EPCost + rarity - 1).
    /// </summary>
    public abstract class EquipmentItem {
        private static readonly Dictionary<string, EquipmentItem> _items = new Dictionary<string, EquipmentItem>();

        private readonly sbyte _class;
        private readonly sbyte _rank;
        private readonly ShipClass _ship;

        protected EquipmentItem(sbyte cls, sbyte rank, ShipClass ship, ItemRarity rarity, int durability, bool noDrop, bool bindOnEquip) {
            _class = cls;
            _rank = rank;
            _ship = ship;
            Rarity = rarity;
            Durability = durability;
            NoDrop = noDrop;
            BindOnEquip = bindOnEquip;
        }

        public static int MaxRank {
            get { return Util.NUMERALS.Length - 1; }
        }

        public abstract ItemType Type { get; }

        protected abstract int ClassCount { get; }

        protected abstract string ClassName { get; }

        /// <summary>
        /// The stat the item raises and the one it lowers.
        /// </summary>
        protected abstract string ProStat { get; }

        protected abstract string ConStat { get; }

        protected sbyte ClassValue {
            get { return _class; }
        }

        protected ShipClass Ship {
            get { return _ship; }
        }

        public ItemRarity Rarity { get; private set; }

        /// <summary>
        /// Condition in percent (100 = new).
        /// </summary>
        public int Durability { get; private set; }

        public bool NoDrop { get; private set; }

        public bool BindOnEquip { get; private set; }

        public bool CanAuction {
            get { return !NoDrop && !BindOnEquip; }
        }

        public ItemIcon Icon {
            get { return (ItemIcon)Type; }
        }

        public bool IsRanked {
            get { return Type == ItemType.Weapon || Type == ItemType.Armor || Type == ItemType.Storage; }
        }

        public int EPCost {
            get { return IsRanked ? Math.Max(1, _rank + 1 - (int)Rarity) : 1 + _class; }
        }

        public string LongName {
            get { return Rarity.Name() + " " + ClassName + (IsRanked ? " " + Util.NUMERALS[_rank] : string.Empty); }
        }

        /// <summary>
        /// What the item is worth in credits when new.
        /// </summary>
        public int ActualCreditValue {
            get { return 250 * (1 + (int)Rarity) * (1 + _class + _rank); }
        }

        /// <summary>
        /// What a starport pays for it: a quarter of its worth, less its wear.
        /// </summary>
        public int StarPortSellValue {
            get { return ActualCreditValue * Durability / 400; }
        }

        public int AuctionPostCost {
            get { return ActualCreditValue / 20; }
        }

        public string Pros {
            get { return Stats(true); }
        }

        public string Cons {
            get { return Stats(false); }
        }

        public string Code {
            get { return MakeCode(Type, _class, _rank, _ship, Rarity, Durability, NoDrop, BindOnEquip); }
        }

        /// <summary>
        /// The name in its rarity's colour, already in the UI's colour codes, so a caller that
        /// shows it as it is (the ship's slots) shows it coloured too.
        /// </summary>
        public void AppendName(StringBuilder sb) {
            var name = new StringBuilder(Rarity.GetMarkup()).Append(LongName).Append(Markup.EndColor);
            name.GetNGUI();
            sb.Append(name);
        }

        public void AppendSubTitle(StringBuilder sb) {
            sb.Append(Rarity.Name()).Append(' ').Append(Type.Name());
            if (_ship != ShipClass.None) {
                sb.Append(" for ").Append(_ship);
            }
        }

        public void AppendDescription(StringBuilder sb) {
            sb.AppendFormat("{0} equip points, {1}% durability.", EPCost, Durability);
            if (NoDrop) {
                sb.Append(" No drop.");
            }
            if (BindOnEquip) {
                sb.Append(" Binds when equipped.");
            }
        }

        /// <summary>
        /// One line per stat, separated by '\n'.
        /// </summary>
        public void AppendProsAndCons(StringBuilder pros, StringBuilder cons) {
            pros.Append(Stats(true));
            cons.Append(Stats(false));
        }

        private string Stats(bool pros) {
            var power = (1 + _class) * Math.Max(1, (int)_rank) * (2 + (int)Rarity);
            if (pros) {
                return string.Format("+{0} {1}", 5 * power, ProStat);
            }
            var cons = string.Format("-{0} {1}", 2 * (1 + _class) * Math.Max(1, (int)_rank), ConStat);
            return Durability < 100 ? cons + "\nWorn: " + Durability + "%" : cons;
        }

        #region Engineering

        public bool CanUpgrade(EngineeringType type) {
            switch (type) {
                case EngineeringType.Repair:
                    return Durability < 100;
                case EngineeringType.RankUp:
                    return IsRanked && _rank < MaxRank;
                case EngineeringType.RankDown:
                    return IsRanked && _rank > 1;
                case EngineeringType.ClassUp:
                    return _class < ClassCount - 1;
                case EngineeringType.ClassDown:
                    return _class > 0;
                case EngineeringType.Rarity:
                    return Rarity >= ItemRarity.Junk && Rarity < ItemRarity.Ultimate;
                case EngineeringType.Unbind:
                    return BindOnEquip;
                case EngineeringType.Destroy:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The item engineering would make (a preview; nothing is sent). Null when the item cannot
        /// be engineered that way, and for Destroy.
        /// </summary>
        public EquipmentItem GetUpgrade(EngineeringType type) {
            if (!CanUpgrade(type) || type == EngineeringType.Destroy) {
                return null;
            }
            var cls = _class;
            var rank = _rank;
            var rarity = Rarity;
            var durability = Durability;
            var bind = BindOnEquip;
            switch (type) {
                case EngineeringType.Repair: durability = 100; break;
                case EngineeringType.RankUp: rank++; break;
                case EngineeringType.RankDown: rank--; break;
                case EngineeringType.ClassUp: cls++; break;
                case EngineeringType.ClassDown: cls--; break;
                case EngineeringType.Rarity: rarity++; break;
                case EngineeringType.Unbind: bind = false; break;
            }
            return Get(Type, cls, rank, _ship, rarity, durability, NoDrop, bind);
        }

        /// <summary>
        /// The BlackDollar cost of engineering the item that way.
        /// </summary>
        public int GetEngineeringCost(EngineeringType type) {
            switch (type) {
                case EngineeringType.Repair:
                    return 1 + (100 - Durability) / 10;
                case EngineeringType.RankUp:
                case EngineeringType.RankDown:
                    return 2 * Math.Max(1, (int)_rank);
                case EngineeringType.ClassUp:
                case EngineeringType.ClassDown:
                    return 10;
                case EngineeringType.Rarity:
                    return 15 * (2 + (int)Rarity);
                case EngineeringType.Unbind:
                    return 20;
            }
            return 0;
        }

        #endregion

        #region Instances

        /// <summary>
        /// The item with these values (the same instance for the same values).
        /// </summary>
        public static EquipmentItem Get(ItemType type, sbyte cls, sbyte rank, ShipClass ship, ItemRarity rarity, int durability, bool noDrop, bool bindOnEquip) {
            var code = MakeCode(type, cls, rank, ship, rarity, durability, noDrop, bindOnEquip);
            EquipmentItem item;
            lock (_items) {
                if (!_items.TryGetValue(code, out item)) {
                    item = Create(type, cls, rank, ship, rarity, durability, noDrop, bindOnEquip);
                    _items.Add(code, item);
                }
            }
            return item;
        }

        /// <summary>
        /// The item a Code names; FormatException when it names none.
        /// </summary>
        public static EquipmentItem Parse(string code) {
            var fields = (code ?? string.Empty).Split('.');
            ItemType type;
            sbyte cls, rank;
            ShipClass ship;
            ItemRarity rarity;
            int durability;
            if (fields.Length != 8 || !Enum.TryParse(fields[0], out type) || !sbyte.TryParse(fields[1], out cls) || !sbyte.TryParse(fields[2], out rank)
                || !Enum.TryParse(fields[3], out ship) || !Enum.TryParse(fields[4], out rarity) || !int.TryParse(fields[5], out durability)) {
                throw new FormatException("Not an item: " + code);
            }
            var item = Get(type, cls, rank, ship, rarity, durability, fields[6] == "1", fields[7] == "1");
            if (item == null || cls < 0 || cls >= item.ClassCount || rank < 0 || rank > MaxRank
                || rarity < ItemRarity.Junk || rarity > ItemRarity.Futura || durability < 0 || durability > 100) {
                throw new FormatException("Not an item: " + code);
            }
            return item;
        }

        private static string MakeCode(ItemType type, sbyte cls, sbyte rank, ShipClass ship, ItemRarity rarity, int durability, bool noDrop, bool bindOnEquip) {
            return string.Join(".", type, cls, rank, ship, rarity, durability, noDrop ? 1 : 0, bindOnEquip ? 1 : 0);
        }

        private static EquipmentItem Create(ItemType type, sbyte cls, sbyte rank, ShipClass ship, ItemRarity rarity, int durability, bool noDrop, bool bindOnEquip) {
            switch (type) {
                case ItemType.Weapon: return new WeaponItem(cls, rank, rarity, durability, noDrop, bindOnEquip);
                case ItemType.Armor: return new ArmorItem(cls, rank, rarity, durability, noDrop, bindOnEquip);
                case ItemType.Storage: return new StorageItem(cls, rank, rarity, durability, noDrop, bindOnEquip);
                case ItemType.Harvester: return new HarvesterItem(cls, rarity, durability, noDrop, bindOnEquip);
                case ItemType.Engine: return new EngineItem(cls, rarity, durability, noDrop, bindOnEquip);
                case ItemType.Computer: return new ComputerItem(cls, ship, rarity, durability, noDrop, bindOnEquip);
                case ItemType.Special: return new SpecialItem(cls, ship, rarity, durability, noDrop, bindOnEquip);
            }
            return null;
        }

        #endregion

        public override string ToString() {
            return Code;
        }
    }
}
