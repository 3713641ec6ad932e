/*
 * Tracks a geodetic point with a three-dimensional Kalman-style filter: position holds the state
 * estimate, velocity the latest measurement in Cartesian form, and scaleCompensation its
 * covariance. Reset seeds the state by inverting the observation matrix scalePerturbation. Each
 * Update predicts with positionPerturbation and translationPerturbation, rebuilds measurement
 * noise from the near plane and scales, and derives process noise from how far the prior estimate
 * moves along a bearing. It then corrects toward the new viewport point. The accessors convert
 * state back to geodetic points with the stored category.
 */
using System;
using Vortice.Mathematics;

internal struct OrbitFilter
{
    internal OrbitFilter(
        GeoPoint2 _viewPort,
        Altitude _nearPlane,
        DilutionOfPrecision _left, DilutionOfPrecision _up,
        ErrorCategory errorCategory,
        Vector32 _translation = default,
        Vector32 _rotation = default,
        Vector32 _scale = default,
        Matrix3 _positionPerturbation = null,
        Matrix3 _translationPerturbation = null,
        Matrix3 _scalePerturbation = null,
        Matrix3 _scaleCompensationPerturbation = null,
        Matrix3 _rotationPerturbation = null,
        Matrix3 _pointsPerturbation = null
        )
    {
        // A zero near plane or zero scale is replaced by a default here rather than rejected,
        // unlike Update, which throws when their product is zero.
        double _nearPlaneValue =
            _nearPlane.oze() ?
            DilutionOfPrecision.GetDefaultUnit().ToDouble() : _nearPlane.ToDouble();

        baseRadius = _nearPlaneValue;
        scaleX = _left.IsZero() ? DilutionOfPrecision.Good.GetValue() : _left.GetValue();
        scaleY = _up.IsZero() ? DilutionOfPrecision.Good.GetValue() : _up.GetValue();

        category = errorCategory ?? ErrorCategory.ggt;

        // Measurement noise defaults to diag(width, width, height); a near plane of 10 with scales
        // 2 and 0.5 gives diag(20, 20, 5) and an averageRadius of sqrt(425), about 20.6.
        double _width = baseRadius * scaleX,
               _height = baseRadius * scaleY;

        translation = _translation.cdm() ? Vector32.cdf : _translation;
        position = _rotation;

        velocity = _scale.cdm() ? Vector32.cdf : _scale;

        positionPerturbation = _positionPerturbation ?? new Matrix3();
        translationPerturbation = _translationPerturbation ?? new Matrix3();
        scalePerturbation = _scalePerturbation ?? new Matrix3();
        scaleCompensation = _scaleCompensationPerturbation ?? new Matrix3();
        rotationPerturbation = _rotationPerturbation ?? Matrix3.Scale(.0);
        pointsPerturbation = _pointsPerturbation ?? new Matrix3
        (
            _width, 0, 0,
            0, _width, 0,
            0, 0, _height
        );

        stepCount = 0;

        averageRadius = Math.Sqrt(Math.Pow(_width, 2) + Math.Pow(_height, 2));
        // Until Reset runs, elapsed reads as TimeSpan.MaxValue and lastUpdate as
        // DateTime.MinValue.
        elapsed = TimeSpan.MaxValue;
        lastUpdate = DateTime.MinValue;

        // The filter is seeded only when the viewport passes the IsUndefined check; otherwise position
        // stays as given.
        if (!_viewPort.IsUndefined()) { Reset(_viewPort); }
    }

    public TimeSpan ElapsedTime() { return elapsed; }

    /// <summary>
    /// Entries 0, 4 and 8 of the flattened 3x3 covariance are its diagonal; the result is the root
    /// of the sum of their squares.
    /// </summary>
    public Altitude DiagonalNorm()
    {
        return Altitude.pam(Math.Sqrt(
            Math.Pow(scaleCompensation.ToArray()[0], 2)
            + Math.Pow(scaleCompensation.ToArray()[4], 2)
            + Math.Pow(scaleCompensation.ToArray()[8], 2)
            ));
    }

    public Altitude AverageRadius() { return Altitude.pam(averageRadius); }

    public Altitude BaseRadius() { return Altitude.pam(baseRadius); }

    public DilutionOfPrecision ScaleX() { return new DilutionOfPrecision((float)scaleX); }

    public DilutionOfPrecision ScaleY() { return new DilutionOfPrecision((float)scaleY); }

    public GeoPoint2 ProjectVelocity() { return velocity.ToGeodeticPoint(category); }

    public bool IsStatic() { return !position.cdm(); }

    public int StepCount() { return stepCount; }

    public GeoPoint2 ProjectPosition()
    {
        return position.ToGeodeticPoint(category);
    }

    public void Reset(GeoPoint2 _viewPort)
    {
        // The initial state is inverse(H) times z and the initial covariance is
        // inverse(H)·R·inverse(transpose(H)), with H as scalePerturbation and R as
        // pointsPerturbation, so H must be invertible.
        Matrix3 perturbation = Matrix3.Inverse(scalePerturbation);
        velocity = _viewPort.ToCartesian(category);
        position = (perturbation * velocity);
        scaleCompensation = (perturbation * pointsPerturbation * Matrix3.Inverse(Matrix3.Transpose(scalePerturbation)));
        lastUpdate = DateTime.Now;
        elapsed = TimeSpan.Zero;
    }

    /// <summary>
    /// Passes the current base radius, one value for both scales, the North bearing and Clock.bnt.
    /// </summary>
    public void Update(DilutionOfPrecision _plane, GeoPoint2 _viewPort)
    {
        Update(Altitude.pam(baseRadius), _plane, _plane, Altitude2.North, Clock.bnt, _viewPort);
    }

    public void Update(
        Altitude _nearPlane,
        DilutionOfPrecision _left, DilutionOfPrecision _up,
        Altitude2 _axisOfViewingRotationConvention,
        Clock _axisOrder,
        GeoPoint2 _viewPort)
    {
        // While position.cdm() holds, the call only reseeds through Reset, so the near plane and
        // scales passed in are not applied.
        if (position.cdm()) { Reset(_viewPort); return; }

        // The check runs before any field changes, so a rejected call leaves the filter as it was.
        double _width_at_1 = _left.GetValue() * _up.GetValue() * _nearPlane.ToDouble();

        if (_width_at_1 == .0 || Double.IsNaN(_width_at_1) || Double.IsInfinity(_width_at_1)) { throw new ArgumentException(StringResolver.GetString(1490345760)); }
        baseRadius = _nearPlane.ToDouble();
        scaleX = _left.GetValue();
        scaleY = _up.GetValue();
        double _width = (baseRadius) * (scaleX),
               _height = (baseRadius) * (scaleY);
        pointsPerturbation = new Matrix3
        (
            _width, 0, 0,
            0, _width, 0,
            0, 0, _height
        );
        // Moves the previous estimate along the bearing by a distance that _axisOrder.bot computes
        // from elapsed, then compares it with the previous measurement still held in velocity;
        // this must come before velocity is overwritten below.
        GeoPoint2 _clientViewport = position.ToGeodeticPoint(category);
        _clientViewport = _clientViewport.MoveAlongBearing(
            _axisOfViewingRotationConvention,
            _axisOrder.bot(elapsed), category);
        Vector32 _clientComponents = _clientViewport.ToCartesian();
        Vector32 _clientDifference = new Vector32(
            Altitude.pam((_clientComponents.GetX().ToDouble()) - (velocity.GetX().ToDouble())),
            Altitude.pam((_clientComponents.GetY().ToDouble()) - (velocity.GetY().ToDouble())),
            Altitude.pam((_clientComponents.GetZ().ToDouble()) - (velocity.GetZ().ToDouble()))
        );
        rotationPerturbation = new Matrix3
        (
            System.Math.Abs(_clientDifference.GetX().ToDouble()), 0, 0,
            0, System.Math.Abs(_clientDifference.GetY().ToDouble()), 0,
            0, 0, System.Math.Abs(_clientDifference.GetZ().ToDouble())
        );
        velocity = _viewPort.ToCartesian(category);
        // Prediction: the state becomes F·x + B·u, with F as positionPerturbation, B as
        // translationPerturbation and u as translation.
        Vector32 _rotation = (positionPerturbation.Transform(position));
        Vector32 _translation = (translationPerturbation.Transform(translation));
        position = new Vector32(
            Altitude.pam(_rotation.GetX().ToDouble() + _translation.GetX().ToDouble()),
            Altitude.pam(_rotation.GetY().ToDouble() + _translation.GetY().ToDouble()),
            Altitude.pam(_rotation.GetZ().ToDouble() + _translation.GetZ().ToDouble())
        );
        // Covariance prediction F·P·transpose(F) + Q, followed by gain K =
        // P·transpose(H)·inverse(H·P·transpose(H) + R).
        scaleCompensation = (positionPerturbation * scaleCompensation * Matrix3.Transpose(positionPerturbation)) + rotationPerturbation;
        Matrix3 _clientScaleCompensation = Matrix3.Transpose(scalePerturbation);
        Matrix3 _resultingScaleCompensation = scaleCompensation * _clientScaleCompensation * Matrix3.Inverse(scalePerturbation * scaleCompensation * _clientScaleCompensation + pointsPerturbation);
        // The innovation is the new measurement minus H times the predicted state; the state moves
        // by K times it.
        Vector32 _rotationalDifference = scalePerturbation.Transform(position);
        Vector32 _componentsRotationalDifference = new Vector32
        (
            Altitude.pam(velocity.GetX().ToDouble() - _rotationalDifference.GetX().ToDouble()),
            Altitude.pam(velocity.GetY().ToDouble() - _rotationalDifference.GetY().ToDouble()),
            Altitude.pam(velocity.GetZ().ToDouble() - _rotationalDifference.GetZ().ToDouble())
        );
        Vector32 _scaleCompensationRotation = _resultingScaleCompensation.Transform(_componentsRotationalDifference);
        position = new Vector32
        (
            Altitude.pam(position.GetX().ToDouble() + _scaleCompensationRotation.GetX().ToDouble()),
            Altitude.pam(position.GetY().ToDouble() + _scaleCompensationRotation.GetY().ToDouble()),
            Altitude.pam(position.GetZ().ToDouble() + _scaleCompensationRotation.GetZ().ToDouble())
        );
        // Covariance update P − K·H·P.
        scaleCompensation -= _resultingScaleCompensation * scalePerturbation * scaleCompensation;
        stepCount++;
        // Gives equal weight to the old average and the newest radius, so from 5 with a new radius
        // of 20.6 it becomes 12.8.
        averageRadius = (averageRadius + Math.Sqrt(Math.Pow(_width, 2) + Math.Pow(_height, 2))) * .5;

        DateTime now = DateTime.Now;

        // Wall-clock time between consecutive updates, which the next Update feeds into the
        // bearing move.
        elapsed = now.Subtract(lastUpdate);
        lastUpdate = now;
    }

    private readonly ErrorCategory category;

    private int stepCount;

    private DateTime lastUpdate;

    private TimeSpan elapsed;

    private double baseRadius, scaleX, scaleY, averageRadius;

    private Vector32 position, velocity;

    private readonly Vector32 translation;
    private readonly Matrix3 positionPerturbation;
    private Matrix3 scaleCompensation;
    private readonly Matrix3 translationPerturbation;
    private Matrix3 rotationPerturbation, pointsPerturbation;
    private readonly Matrix3 scalePerturbation;
}
