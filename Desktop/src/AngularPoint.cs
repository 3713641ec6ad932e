internal struct AngularPoint {
public double Easting;
public double Northing;
}
