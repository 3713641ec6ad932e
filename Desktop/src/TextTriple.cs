/// <summary>
/// Holds three strings given to the constructor in order as first, second and third, each read and
/// replaced through its own Get/Set pair. The constructor goes through the setters, and no value is
/// checked or changed, so null is stored as given.
/// </summary>
internal sealed class TextTriple
{
    private string _unit;

    private string _prj4;

    private string _auth;

    public TextTriple(string unit, string prj4, string auth)
    {
        this.SetFirst(unit);
        this.SetSecond(prj4);
        this.SetThird(auth);
    }

    public string GetFirst()
    {
        return this._unit;
    }

    public void SetFirst(string value)
    {
        this._unit = value;
    }

    public string GetSecond()
    {
        return this._prj4;
    }

    public void SetSecond(string value)
    {
        this._prj4 = value;
    }

    public string GetThird()
    {
        return this._auth;
    }

    public void SetThird(string value)
    {
        this._auth = value;
    }
}
