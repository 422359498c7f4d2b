/*
 * Describes one product returned by a lookup: codes, names, size, prices, VAT, weight,
 * description, bundle flag, stock location and a list of per-stock quantities. Every settable
 * property passes through Observable.SetProperty. The only derived value, code_fenrorex, has no
 * backing field and is computed from id and size_id on each read. The id and size_id setters are
 * therefore the only places that announce a change to it, and any new input to that code needs the
 * same extra notification.
 */
using System;
using System.Collections.Generic;
using Fenrorex.Mobile.Common.Mvvm.ViewModels;

namespace Fenrorex.Mobile.Scanner.Services.Models.Scanner
{
    public class GetProductsInfoResponseProduct : Observable
    {
        /// <summary>
        /// Numeric part of code_fenrorex; write it through the id property so the change to that
        /// code is announced.
        /// </summary>
        private int _id;
        private string _code_extern;
        private string _code_producer;
        private string _product_name;
        private string _size_name;
        private string _size_id;
        private string _producer_name;
        /// <summary>
        /// Prices, VAT and weight are decimal, so a value such as 19.99 keeps its exact decimal
        /// digits instead of being rounded as a binary fraction.
        /// </summary>
        private decimal _retail_price;
        private decimal _wholesale_price;
        private decimal _vat;
        private string _deliverer_name;
        private string _annotation;
        private decimal _weight;
        private string _icon_path;
        /// <summary>
        /// Separate from vat; nothing in this class ties the two, so vat can hold a non-zero rate
        /// while vat_free is true.
        /// </summary>
        private bool _vat_free;
        private string _product_description;
        private bool _is_bundle;
        /// <summary>
        /// Per-stock figures for this product, null until assigned. Adding or removing items in the
        /// list does not go through SetProperty, so only replacing the whole list raises a change.
        /// </summary>
        private List<GetProductsInfoQuantity> _quantities;
        private string _location_on_stock;

        /// <summary>
        /// Setting id also raises a change for code_fenrorex, because that value is built from id
        /// and size_id.
        /// </summary>
        public int id
        {
            get => _id;
            set
            {
                SetProperty(ref _id, value);
                // Called after SetProperty and unconditionally, so the code_fenrorex change is
                // raised on every assignment to id, whatever SetProperty did with the value.
                // Bindings then re-read the getter and pick up the new id-size string.
                OnPropertyChanged(nameof(code_fenrorex));
            }
        }

        public string code_extern
        {
            get => _code_extern;
            set => SetProperty(ref _code_extern, value);
        }

        public string code_producer
        {
            get => _code_producer;
            set => SetProperty(ref _code_producer, value);
        }

        public string product_name
        {
            get => _product_name;
            set => SetProperty(ref _product_name, value);
        }

        public string size_name
        {
            get => _size_name;
            set => SetProperty(ref _size_name, value);
        }

        /// <summary>
        /// Like id, size_id feeds code_fenrorex, so it raises a change for it too.
        /// </summary>
        public string size_id
        {
            get => _size_id;
            set
            {
                SetProperty(ref _size_id, value);
                // The size check in code_fenrorex is case-sensitive and exact. For id 15, size_id
                // "UNIW" gives "15-UNIW" and an empty string gives "15-", so the value stored here
                // is used exactly as received.
                OnPropertyChanged(nameof(code_fenrorex));
            }
        }

        public string producer_name
        {
            get => _producer_name;
            set => SetProperty(ref _producer_name, value);
        }

        public decimal retail_price
        {
            get => _retail_price;
            set => SetProperty(ref _retail_price, value);
        }

        public decimal wholesale_price
        {
            get => _wholesale_price;
            set => SetProperty(ref _wholesale_price, value);
        }

        public decimal vat
        {
            get => _vat;
            set => SetProperty(ref _vat, value);
        }

        public string deliverer_name
        {
            get => _deliverer_name;
            set => SetProperty(ref _deliverer_name, value);
        }

        public string annotation
        {
            get => _annotation;
            set => SetProperty(ref _annotation, value);
        }

        public decimal weight
        {
            get => _weight;
            set => SetProperty(ref _weight, value);
        }

        public string icon_path
        {
            get => _icon_path;
            set => SetProperty(ref _icon_path, value);
        }

        public bool vat_free
        {
            get => _vat_free;
            set => SetProperty(ref _vat_free, value);
        }

        public string product_description
        {
            get => _product_description;
            set => SetProperty(ref _product_description, value);
        }

        public bool is_bundle
        {
            get => _is_bundle;
            set => SetProperty(ref _is_bundle, value);
        }

        public List<GetProductsInfoQuantity> quantities
        {
            get => _quantities;
            set => SetProperty(ref _quantities, value);
        }

        public string location_on_stock
        {
            get => _location_on_stock;
            set => SetProperty(ref _location_on_stock, value);
        }

        /// <summary>
        /// Builds the scanner code from id and size. Example: id 15, size_id "M" gives "15-M";
        /// size_id "0" or "uniw" gives just "15". A null size_id gives "15-".
        /// </summary>
        public string code_fenrorex => id.ToString() + (size_id == "0" || size_id == "uniw"
                                     ? ""
                                     : "-" + size_id);
    }
}
