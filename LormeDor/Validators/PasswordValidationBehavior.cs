/*
 * Keeps a bindable IsValid flag in step with an entry's text. The text-change handler is
 * subscribed when the behavior attaches and removed when it detaches. Each change recomputes the
 * flag, and empty or null text counts as valid.
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace LormeDor.Validators
{
    public class PasswordValidationBehavior : Behavior<Entry>
    {
        /// <summary>
        /// Defaults to true, so an entry that has never been typed in reports valid.
        /// </summary>
        public static readonly BindableProperty IsValidProperty = BindableProperty.Create("IsValid", typeof(bool), typeof(PasswordValidationBehavior), true);

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            set { SetValue(IsValidProperty, value); }
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            if (string.IsNullOrEmpty(args.NewTextValue))
            {
                IsValid = true;
                return;
            }

            // Three lookaheads each need a lowercase letter, an uppercase letter and a digit
            // somewhere; [^*]{6,} needs at least six characters, none of them '*'. "Abc123"
            // passes, and "abc123" and "Ab1" fail.
            var regex = new Regex(@"^(?=.*[a-z])(?=.*[A-Z])(?=.*\d)[^*]{6,}$");
            IsValid = regex.Match(args.NewTextValue).Success;
        }
    }
}
