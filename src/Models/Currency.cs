/*
 * Bindable balance entry for one token type; only Total raises change notifications, so bindings
 * see updates to it alone, and Name is the enum member's name.
 */
using SolmeZa.Helpers;
using Prism.Mvvm;
using System;

namespace SolmeZa.Models
{
    public class Currency : BindableBase
    {
        public string Id { get; set; }
        public string Email { get; set; }
        public TokenType Type { get; set; }
        public bool IsPlaceHolder { get; set; }
        private double _total;
        public double Total
        {
            get => _total;
            set => SetProperty(ref _total, value);
        }
        public string Name => Type.ToString();
    }
}
