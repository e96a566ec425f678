// Stand-in for CommunityToolkit.Maui's behaviors: EventToCommandBehavior and the validation behaviors.
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Behaviors
{
    // A behavior takes the binding context of the element it is attached to, so its bindings reach the view model.
    public abstract class BaseBehavior<TView> : Behavior<TView> where TView : VisualElement
    {
        protected TView View { get; private set; }

        protected override void OnAttachedTo(TView bindable)
        {
            base.OnAttachedTo(bindable);
            View = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnViewBindingContextChanged;
        }

        protected override void OnDetachingFrom(TView bindable)
        {
            bindable.BindingContextChanged -= OnViewBindingContextChanged;
            View = null;
            base.OnDetachingFrom(bindable);
        }

        void OnViewBindingContextChanged(object sender, EventArgs e) => BindingContext = View?.BindingContext;
    }

    public class EventToCommandBehavior : BaseBehavior<VisualElement>
    {
        public static readonly BindableProperty EventNameProperty = BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior),
            propertyChanged: (b, _, _) => ((EventToCommandBehavior)b).Subscribe());
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

        static readonly MethodInfo HandlerMethod = typeof(EventToCommandBehavior).GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic);

        EventInfo subscribedEvent;
        Delegate handler;
        VisualElement subscribedView;

        public string EventName { get => (string)GetValue(EventNameProperty); set => SetValue(EventNameProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            Subscribe();
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            Unsubscribe();
            base.OnDetachingFrom(bindable);
        }

        void Subscribe()
        {
            Unsubscribe();
            if (View == null || string.IsNullOrEmpty(EventName))
                return;
            subscribedEvent = View.GetType().GetEvent(EventName)
                ?? throw new ArgumentException($"{View.GetType().Name} has no event named {EventName}.");
            handler = Delegate.CreateDelegate(subscribedEvent.EventHandlerType, this, HandlerMethod);
            subscribedView = View;
            subscribedEvent.AddEventHandler(subscribedView, handler);
        }

        void Unsubscribe()
        {
            subscribedEvent?.RemoveEventHandler(subscribedView, handler);
            subscribedEvent = null;
            handler = null;
            subscribedView = null;
        }

        void OnEvent(object sender, object eventArgs)
        {
            var parameter = CommandParameter ?? eventArgs;
            if (Command?.CanExecute(parameter) == true)
                Command.Execute(parameter);
        }
    }

    /// <summary>
    /// This stub defines only None and ValidateOnValueChanged, while the toolkit's enum also has
    /// flags for validating on attaching, focusing and unfocusing.
    /// </summary>
    [Flags]
    public enum ValidationFlags
    {
        None = 0,
        ValidateOnValueChanged = 4
    }

    // Validates the text of the input view it is attached to as it changes, when the Flags say so, and keeps IsValid.
    public abstract class ValidationBehavior : BaseBehavior<VisualElement>
    {
        public static readonly BindableProperty IsValidProperty = BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(ValidationBehavior), true);
        /// <summary>
        /// Defaults to validating on each text change, whereas the toolkit's default validates on
        /// unfocusing.
        /// </summary>
        public static readonly BindableProperty FlagsProperty = BindableProperty.Create(nameof(Flags), typeof(ValidationFlags), typeof(ValidationBehavior), ValidationFlags.ValidateOnValueChanged);

        public bool IsValid { get => (bool)GetValue(IsValidProperty); protected set => SetValue(IsValidProperty, value); }
        public ValidationFlags Flags { get => (ValidationFlags)GetValue(FlagsProperty); set => SetValue(FlagsProperty, value); }

        protected abstract bool Validate(string value);

        protected void ValidateOnValueChanged()
        {
            if (Flags.HasFlag(ValidationFlags.ValidateOnValueChanged) && View is InputView input)
                IsValid = Validate(input.Text);
        }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.PropertyChanged += OnViewPropertyChanged;
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            bindable.PropertyChanged -= OnViewPropertyChanged;
            base.OnDetachingFrom(bindable);
        }

        void OnViewPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == InputView.TextProperty.PropertyName)
                ValidateOnValueChanged();
        }
    }

    public class EmailValidationBehavior : ValidationBehavior
    {
        static readonly Regex Email = new(@"^[^@\s]+@[^@\s]+\.[^@\s.]+$", RegexOptions.IgnoreCase);

        protected override bool Validate(string value) => value != null && Email.IsMatch(value.Trim());
    }

    // Valid when the text equals RequiredString: the exact match (ExactMatch) the app asks for.
    public class RequiredStringValidationBehavior : ValidationBehavior
    {
        public static readonly BindableProperty RequiredStringProperty = BindableProperty.Create(nameof(RequiredString), typeof(string), typeof(RequiredStringValidationBehavior),
            propertyChanged: (b, _, _) => ((RequiredStringValidationBehavior)b).ValidateOnValueChanged());
        public static readonly BindableProperty ExactMatchProperty = BindableProperty.Create(nameof(ExactMatch), typeof(bool), typeof(RequiredStringValidationBehavior), true);

        public string RequiredString { get => (string)GetValue(RequiredStringProperty); set => SetValue(RequiredStringProperty, value); }
        public bool ExactMatch { get => (bool)GetValue(ExactMatchProperty); set => SetValue(ExactMatchProperty, value); }

        /// <summary>
        /// ExactMatch is never read, so the text must always equal RequiredString, with null
        /// counting as empty; in the toolkit a false ExactMatch accepts text that contains
        /// RequiredString.
        /// </summary>
        protected override bool Validate(string value) => (value ?? string.Empty) == (RequiredString ?? string.Empty);
    }
}
