using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using BrareVan.LorbeRel.Map.Controls.Enums;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Core.Interfaces.Localization;
using LorbeRel.Core.Models.Geo;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using PropertyChanged;

namespace BrareVan.LorbeRel.Map.Services;

internal class PinModel : ICoordinatesAware, INotifyPropertyChanged
{
    private PinState _state;
    private MapState _mapState;
    private string _displayName;
    private VpnState _pinVpnState;
    private readonly IVpnTarget _vpnTarget;
    private readonly int _countryId;
    private readonly string _countryCode;
    private readonly string _countryName;
    private readonly bool _isCity;
    private readonly int _cityId;
    private readonly string _cityCode;
    private readonly string _cityName;

    public PinModel(MetaData metaData, bool isCity, Coordinates coordinates)
    {
        CountryId = metaData.CountryId;
        CountryCode = metaData.CountryCode;
        CountryName = metaData.CountryName;
        CityId = metaData.CityId;
        CityCode = metaData.CityCode;
        CityName = metaData.CityName;
        DisplayName = $"{CityName}, {CountryName}";
        IsCity = isCity;
        Coordinates = coordinates;
        VpnTarget = isCity
            ? new City { CityId = CityId, CountryId = CountryId }
            : new Country { CountryId = CountryId };
    }

    public PinState State
    {
        get => _state;
        set
        {
            if (_state == value)
            {
                return;
            }

            _state = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(State)));
        }
    }

    public MapState MapState
    {
        get => _mapState;
        set
        {
            if (_mapState == value)
            {
                return;
            }

            _mapState = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(MapState)));
        }
    }

    public string DisplayName
    {
        get => _displayName;
        private set
        {
            if (_displayName == value)
            {
                return;
            }

            _displayName = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(DisplayName)));
        }
    }

    public VpnState PinVpnState
    {
        get => _pinVpnState;
        set
        {
            if (_pinVpnState == value)
            {
                return;
            }

            _pinVpnState = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(PinVpnState)));
        }
    }

    public IVpnTarget VpnTarget
    {
        get => _vpnTarget;
        init
        {
            if (Equals(_vpnTarget, value))
            {
                return;
            }

            _vpnTarget = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(VpnTarget)));
        }
    }

    public int CountryId
    {
        get => _countryId;
        init
        {
            if (_countryId == value)
            {
                return;
            }

            _countryId = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(CountryId)));
        }
    }

    public string CountryCode
    {
        get => _countryCode;
        init
        {
            if (_countryCode == value)
            {
                return;
            }

            _countryCode = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(CountryCode)));
        }
    }

    public string CountryName
    {
        get => _countryName;
        init
        {
            if (_countryName == value)
            {
                return;
            }

            _countryName = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(CountryName)));
        }
    }

    public bool IsCity
    {
        get => _isCity;
        init
        {
            if (_isCity == value)
            {
                return;
            }

            _isCity = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsCity)));
        }
    }

    public int CityId
    {
        get => _cityId;
        init
        {
            if (_cityId == value)
            {
                return;
            }

            _cityId = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(CityId)));
        }
    }

    public string CityCode
    {
        get => _cityCode;
        init
        {
            if (_cityCode == value)
            {
                return;
            }

            _cityCode = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(CityCode)));
        }
    }

    public string CityName
    {
        get => _cityName;
        init
        {
            if (_cityName == value)
            {
                return;
            }

            _cityName = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(CityName)));
        }
    }

    public Coordinates Coordinates { get; }

    public void ApplyDisplayName(ILocationNameTranslator translator)
    {
        DisplayName = $"{translator.City(CityCode, CityName)}, {translator.Country(CountryCode, CountryName)}";
    }

    public void SetState(VpnState state)
    {
        PinVpnState = state;
        State = state switch
        {
            VpnState.Connected => PinState.Connected,
            VpnState.Connecting => PinState.Connecting,
            VpnState.On => PinState.Disconnected,
            VpnState.Off => PinState.Disconnected,
            VpnState.Invalid => PinState.Disconnected,
            _ => throw new System.ArgumentOutOfRangeException(nameof(state), state, null)
        };
    }

    public event PropertyChangedEventHandler PropertyChanged;

    [GeneratedCode("PropertyChanged.Fody", "4.1.0.0")]
    [DebuggerNonUserCode]
    protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
    {
        PropertyChanged?.Invoke(this, eventArgs);
    }
}
