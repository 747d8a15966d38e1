/*
 * Holds the LoRa network settings of the interface module: region, data rate, adaptive mode,
 * power-fail notification, timeout, activation type, and the address, key and identifier strings.
 * Each setter compares with the current value and sets IsModified only on a real change, so
 * writing back the same values leaves the flag as it was. The class does no validation: the string
 * setters accept any text, and IsModified is never cleared here.
 */
using Jalmenex.InterfaceLora.Domain.Snapshots;

namespace Jalmenex.InterfaceLora.Domain;

internal sealed class NetParameters
{
    /// <summary>
    /// Region, data rate and activation type start at their enum defaults.
    /// </summary>
    private RegionIdentifier _region;
    private SpreadingFactor _spreadingFactor;
    private bool _adaptiveMode = true;
    private bool _notifyOnPowerFail;
    private ushort _timeout = 5;
    private string _deviceAddress = "FFFFFFFF";
    private string _networkSessionKey = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF";
    private string _applicationSessionKey = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF";
    private string _applicationId = "FFFFFFFFFFFFFFFF";
    private string _deviceId = "FFFFFFFFFFFFFFFF";
    private string _encryptingKey = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF";
    private ActivationType _activationType;

    public RegionIdentifier Region
    {
        get { return _region; }
        set
        {
            if (_region == value)
            {
                return;
            }

            _region = value;
            IsModified = true;
        }
    }

    /// <summary>
    /// The DataRate property reads and writes the _spreadingFactor field, of type SpreadingFactor.
    /// </summary>
    public SpreadingFactor DataRate
    {
        get { return _spreadingFactor; }
        set
        {
            if (_spreadingFactor == value)
            {
                return;
            }

            _spreadingFactor = value;
            IsModified = true;
        }
    }

    public bool AdaptiveMode
    {
        get { return _adaptiveMode; }
        set
        {
            if (_adaptiveMode == value)
            {
                return;
            }

            _adaptiveMode = value;
            IsModified = true;
        }
    }

    public bool NotifyOnPowerFail
    {
        get { return _notifyOnPowerFail; }
        set
        {
            if (_notifyOnPowerFail == value)
            {
                return;
            }

            _notifyOnPowerFail = value;
            IsModified = true;
        }
    }

    public ushort Timeout
    {
        get { return _timeout; }
        set
        {
            if (_timeout == value)
            {
                return;
            }

            _timeout = value;
            IsModified = true;
        }
    }

    public ActivationType ActivationType
    {
        get { return _activationType; }
        set
        {
            if (_activationType == value)
            {
                return;
            }

            _activationType = value;
            IsModified = true;
        }
    }

    public string DeviceAddress
    {
        get { return _deviceAddress; }
        set
        {
            // String == is ordinal and case-sensitive, so changing only the letter case of a value
            // counts as a modification; the other string setters behave the same.
            if (_deviceAddress == value)
            {
                return;
            }

            _deviceAddress = value;
            IsModified = true;
        }
    }

    public string NetworkSessionKey
    {
        get { return _networkSessionKey; }
        set
        {
            if (_networkSessionKey == value)
            {
                return;
            }

            _networkSessionKey = value;
            IsModified = true;
        }
    }

    public string ApplicationSessionKey
    {
        get { return _applicationSessionKey; }
        set
        {
            if (_applicationSessionKey == value)
            {
                return;
            }

            _applicationSessionKey = value;
            IsModified = true;
        }
    }

    public string ApplicationId
    {
        get { return _applicationId; }
        set
        {
            if (_applicationId == value)
            {
                return;
            }

            _applicationId = value;
            IsModified = true;
        }
    }

    public string DeviceId
    {
        get { return _deviceId; }
        set
        {
            if (_deviceId == value)
            {
                return;
            }

            _deviceId = value;
            IsModified = true;
        }
    }

    public string EncryptingKey
    {
        get { return _encryptingKey; }
        set
        {
            if (_encryptingKey == value)
            {
                return;
            }

            _encryptingKey = value;
            IsModified = true;
        }
    }

    public bool IsModified { get; set; }
}
