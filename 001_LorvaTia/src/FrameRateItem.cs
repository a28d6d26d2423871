/*
 * Wraps frame rate modes as selectable list items that a UI can bind to. CreateItems builds one
 * item for each mode returned by GetValidModes and marks the one equal to the current mode as
 * selected. Each item raises PropertyChanged when IsSelected is set, and shows its Dsc text when
 * displayed as a string.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using GalroLio.Common.WebRtc;

public class FrameRateItem : RaFrameRate, INotifyPropertyChanged
{
    private bool _isSelected;
    public event PropertyChangedEventHandler PropertyChanged;

    public FrameRateItem(FrameRateMode mode) : base(mode)
    {
    }

    public bool IsSelected
    {
        get
        {
            return _isSelected;
        }
        set
        {
            // Every set raises PropertyChanged, even when the value is unchanged; the property
            // name passed is whatever the call on the next line returns.
            _isSelected = value;
            OnPropertyChanged(Localization.ActivationMessages.f());
        }
    }

    public override string ToString()
    {
        return Dsc;
    }

    public static ObservableCollection<FrameRateItem> CreateItems(FrameRateMode currentFrameRateMode)
    {
        List<FrameRateMode> validModes = GetValidModes();
        ObservableCollection<FrameRateItem> frameRates = new ObservableCollection<FrameRateItem>();

        foreach (FrameRateMode frameRateMode in validModes)
        {
            FrameRateItem frameRate = new FrameRateItem(frameRateMode);
            // If currentFrameRateMode is not among the valid modes, no item ends up selected.
            frameRate.IsSelected = (frameRateMode == currentFrameRateMode);

            frameRates.Add(frameRate);
        }

        return frameRates;
    }

    protected virtual void OnPropertyChanged(string propertyName)
    {
        // The handler is copied to a local first, so a subscriber removed between the null check
        // and the call cannot cause a null invocation.
        PropertyChangedEventHandler handler = PropertyChanged;
        handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
