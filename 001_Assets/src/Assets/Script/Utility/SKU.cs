/*
 * Holds a store item's descriptive fields and builds its product identifier from a fixed prefix,
 * Type, Id and, when set, Sale. Stickers is created on its first read, so it never returns null.
 */
using System.Collections.Generic;

public class SKU {
	public SKU(string id = null, string title = null, string description = null, string type = null, string sale = null, string image = null) {
		Id = id;
		Title = title;
		Description = description;
		Type = type;
		Sale = sale;
		Image = image;
	}

	// If the SKU has a sale, return that one. Else return the non-sale variant.
	public string Sku {
		get {
			// With Type "chips" and Id "100", no sale gives prefix.chips.100, while Sale "s1"
			// gives prefix.chips.s1.100, with the sale part placed between the type and the id.
			if (Sale != null)
				return string.Format (SaleFormat, Type, Sale, Id);
			else
				return NonSaleSku;
		}
	}

	// Returns the string representation of the SKU with no sale.
	public string NonSaleSku {
		get {
			return string.Format (NoSaleFormat, Type, Id);
		}
	}

	public string Sale {
		get;
		set;
	}

	public string Type {
		get;
		set;
	}

	public string Id {
		get;
		set;
	}
	public string Title {
		get;
		set;
	}
	public string Description {
		get;
		set;
	}
	public string Image {
		get;
		set;
	}
    public float ChipMultiplier
    {
        get;
        set;
    }

    public List<Sticker> Stickers
    {
        get
        {
            if (m_lStickers == null)
            {
                m_lStickers = new List<Sticker>();
            }
            return m_lStickers;
        }
    }
    private List<Sticker> m_lStickers;
    public struct Sticker
    {
        public string type;
        public string line1;
        public string line2;
    };
	private const string NoSaleFormat = "com.wildtangent.wildtangentcasino.{0}.{1}";
	private const string SaleFormat = "com.wildtangent.wildtangentcasino.{0}.{1}.{2}";
}
