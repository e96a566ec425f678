namespace LormeDor.Views.CustomViews;

/// <summary>
/// A DatePicker whose date can be empty: CustomDate stays null until a date is picked.
/// </summary>
public class CustomDatePicker : DatePicker
{
    public static readonly BindableProperty CustomDateProperty =
        BindableProperty.Create(nameof(CustomDate), typeof(DateTime?), typeof(CustomDatePicker), null, BindingMode.TwoWay, propertyChanged: OnCustomDateChanged);

    public DateTime? CustomDate
    {
        get => (DateTime?)GetValue(CustomDateProperty);
        set => SetValue(CustomDateProperty, value);
    }

    public CustomDatePicker()
    {
        Date = null;
        DateSelected += (_, e) => CustomDate = e.NewDate;
    }

    static void OnCustomDateChanged(BindableObject bindable, object oldValue, object newValue)
    {
        ((CustomDatePicker)bindable).Date = (DateTime?)newValue;
    }
}
