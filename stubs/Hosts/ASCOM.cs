// Stand-in for the ASCOM Platform: ASCOM exceptions, ASCOM.DeviceInterface enums, ASCOM.Utilities.Chooser and the
// ASCOM.DriverAccess devices FAST drives. Every device id is a simulator ("FAST.Simulator.<DeviceType>") acting on
// the one simulated observatory of Simulator.cs; any other id cannot be loaded, as with an unregistered driver.
using System;
using System.Threading;
using ASCOM.Astrometry;
using ASCOM.Astrometry.AstroUtils;
using ASCOM.DeviceInterface;
using ASCOM.Utilities.Exceptions;
using O = ASCOM.Utilities.Interfaces.Observatory;

namespace ASCOM
{
    public class DriverException : Exception { public DriverException(string message) : base(message) { } }
    public class NotConnectedException : DriverException { public NotConnectedException(string message) : base(message) { } }
}

namespace ASCOM.DeviceInterface
{
    public enum TelescopeAxes { axisPrimary, axisSecondary }
    public enum GuideDirections { guideNorth, guideSouth, guideEast, guideWest }
    /// <summary>
    /// Only sidereal is defined here; the ASCOM enum also has lunar, solar and King rates.
    /// </summary>
    public enum DriveRates { driveSidereal }
    /// <summary>
    /// This stub lacks pierUnknown, which ASCOM's PierSide defines.
    /// </summary>
    public enum PierSide { pierEast, pierWest }
    /// <summary>
    /// ASCOM also defines shutterClosing and shutterError, which this stub lacks.
    /// </summary>
    public enum ShutterState { shutterOpen, shutterClosed, shutterOpening }
    /// <summary>
    /// Only idle and exposing exist here. ASCOM's CameraStates also has waiting, reading, download
    /// and error, so this stub never reports a readout or error state.
    /// </summary>
    public enum CameraStates { cameraIdle, cameraExposing = 2 }
    public interface IRate { double Minimum { get; } double Maximum { get; } }
    internal class Rate : IRate { public double Minimum { get; set; } public double Maximum { get; set; } }
}

namespace ASCOM.Utilities
{
    /// <summary>Picks the simulator of the asked device type (there is one of each), without a dialog.</summary>
    public class Chooser
    {
        public string DeviceType { get; set; }
        public string Choose() => Profile.Prefix + DeviceType;
    }
}

namespace ASCOM.Utilities.Exceptions
{
    internal static class Profile
    {
        public const string Prefix = "FAST.Simulator.";
        public static void Check(string id, string type)
        {
            if (id != Prefix + type) throw new DriverException($"Unable to load driver {id}: it is not registered ({Prefix}{type} is)");
        }
    }
}

namespace ASCOM.DriverAccess
{
    public class AscomDriver : IDisposable
    {
        protected AscomDriver(string id) => Profile.Check(id, GetType().Name);
        public bool Connected { get; set; }
        public void Dispose() => Connected = false;

        /// <summary>Runs f on the observatory brought up to now; a device not connected throws, as ASCOM drivers do.</summary>
        protected T Do<T>(Func<T> f)
        {
            if (!Connected) throw new NotConnectedException($"{GetType().Name} is not connected");
            lock (O.L) { O.Advance(); return f(); }
        }

        protected void Do(Action a) => Do(() => { a(); return 0; });
    }

    public class Telescope : AscomDriver
    {
        public Telescope(string DeviceId) : base(DeviceId) { }
        /// <summary>
        /// CanPark and CanSlew are fixed to true here, whereas the ASCOM class reports what the
        /// loaded driver supports.
        /// </summary>
        public bool CanPark => true;
        public bool CanSlew => true;
        public bool AtPark => Do(() => O.AtPark);
        public bool Slewing => Do(() => O.Slewing);
        public bool Tracking { get => Do(() => O.Tracking); set => Do(() => O.Tracking = value); }
        public DriveRates TrackingRate { get; set; }
        public double RightAscensionRate { get => Do(() => O.RaRate); set => Do(() => O.RaRate = value); }
        public double RightAscension => Do(() => Sky.Range24(O.Ra + O.ErrRa));
        public double Declination => Do(() => O.Dec + O.ErrDec);
        public double Altitude => Do(() => Sky.Altitude(O.Ra + O.ErrRa, O.Dec + O.ErrDec, O.Latitude, O.Longitude));
        public double SiderealTime => Do(() => Sky.LST(O.Longitude));
        public PierSide SideOfPier => Do(() => O.Side);
        public double SiteLatitude => Do(() => O.Latitude);
        public double SiteLongitude => Do(() => O.Longitude);
        public double GuideRateRightAscension => Do(() => O.GuideRate);
        public double GuideRateDeclination => Do(() => O.GuideRate);
        /// <summary>
        /// The axis argument is ignored and no connection check is made, so either axis gets the
        /// same single range from zero to the simulator's slew rate. The ASCOM class asks the
        /// driver for that axis's own rates.
        /// </summary>
        public IRate[] AxisRates(TelescopeAxes Axis) => new IRate[] { new Rate { Minimum = 0, Maximum = O.SlewRate } };
        public void Park() => Do(() => O.StartSlew(Sky.LST(O.Longitude) - O.ParkHa, O.ParkDec, true));
        public void Unpark() => Do(() => O.AtPark = false);
        public void SetPark() => Do(() => { O.ParkHa = Sky.Range12(Sky.LST(O.Longitude) - O.Ra); O.ParkDec = O.Dec; });
        public void SyncToCoordinates(double RightAscension, double Declination) => Do(() => { O.ErrRa = RightAscension - O.Ra; O.ErrDec = Declination - O.Dec; });
        public void MoveAxis(TelescopeAxes Axis, double Rate) => Do(() => { if (Axis == TelescopeAxes.axisPrimary) O.AxisRa = Rate; else O.AxisDec = Rate; });
        public void PulseGuide(GuideDirections Direction, int Duration) => Do(() => O.Pulse(Direction, Duration));

        public void SlewToCoordinates(double RightAscension, double Declination)
        {
            Do(() => O.StartSlew(RightAscension - O.ErrRa, Declination - O.ErrDec, false));
            while (Slewing) Thread.Sleep(100);
        }
    }

    public class Camera : AscomDriver
    {
        private double _start = -1, _duration, _temp = double.NaN, _tempat, _setpoint;
        private bool _light, _cooler;
        private int[,] _image;
        private readonly Random _rnd = new Random();

        public Camera(string DeviceId) : base(DeviceId) { }
        public string Description => "FAST simulated CCD camera";
        public int CameraXSize => O.SensorWidth;
        public int CameraYSize => O.SensorHeight;
        public double PixelSizeX => O.PixelSize;
        public double PixelSizeY => O.PixelSize;
        public short BinX { get; set; } = 1;
        public short BinY { get; set; } = 1;
        public int StartX { get; set; }
        public int StartY { get; set; }
        public int NumX { get; set; } = O.SensorWidth;
        public int NumY { get; set; } = O.SensorHeight;
        public short Gain { get; set; } = 100;
        public short GainMin => 0;
        public short GainMax => 300;
        public bool CoolerOn { get => Do(() => _cooler); set => Do(() => { Cool(); _cooler = value; }); }
        public double SetCCDTemperature { get => Do(() => _setpoint); set => Do(() => { Cool(); _setpoint = value; }); }
        public double CCDTemperature => Do(Cool);
        public double CoolerPower => Do(() => _cooler ? Math.Max(0, Math.Min(100, (O.Ambient - Cool()) * 2.5)) : 0);
        public bool ImageReady => Do(() => _start >= 0 && O.Now - _start >= _duration);
        public CameraStates CameraState => Do(() => _start >= 0 && O.Now - _start < _duration ? CameraStates.cameraExposing : CameraStates.cameraIdle);
        public object ImageArray => Do(() => _image ?? (_image = StarField.Render(NumX, NumY, StartX, StartY, BinX, _duration, _light, (Gain + 100) / 200.0, _rnd)));
        public void StartExposure(double Duration, bool Light) => Do(() => { _start = O.Now; _duration = Duration; _light = Light; _image = null; });
        public void AbortExposure() => Do(() => _start = -1);
        /// <summary>Ends a running exposure now; its frame is read out (ImageReady), exposed for the time it ran.</summary>
        public void StopExposure() => Do(() => _duration = Math.Min(_duration, O.Now - _start));
        public void PulseGuide(GuideDirections Direction, int Duration) => Do(() => O.Pulse(Direction, Duration));

        /// <summary>
        /// The sensor moves toward the set point (ambient with the cooler off) by at most 1 °C a second; the cooler
        /// holds at most 40 °C below ambient and cannot heat above it.
        /// </summary>
        private double Cool()
        {
            var target = Math.Min(O.Ambient, Math.Max(_cooler ? _setpoint : O.Ambient, O.Ambient - 40));
            if (double.IsNaN(_temp)) _temp = O.Ambient;
            var dt = O.Now - _tempat;
            _tempat = O.Now;
            return _temp += Math.Max(-dt, Math.Min(dt, target - _temp));
        }
    }

    public class Focuser : AscomDriver
    {
        public Focuser(string DeviceId) : base(DeviceId) { }
        public bool Absolute => true;
        public int Position => Do(O.FocuserPosition);
        public bool IsMoving => Do(() => O.FocuserPosition() != O.FocuserTarget);
        public double Temperature => Do(() => O.Ambient);
        public void Move(int Position) => Do(() => O.MoveFocuser(Position));
    }

    public class FilterWheel : AscomDriver
    {
        public FilterWheel(string DeviceId) : base(DeviceId) { }
        public string[] Names => Do(() => O.FilterNames);
        public short Position { get => Do(O.FilterPosition); set => Do(() => O.MoveFilter(value)); }
    }

    public class Dome : AscomDriver
    {
        public Dome(string DeviceId) : base(DeviceId) { }
        public ShutterState ShutterStatus => Do(O.Shutter);
        public void OpenShutter() => Do(O.OpenShutter);
    }
}
