/// <summary>
/// Holds a width and height that convert to and from UnityEngine.Resolution, compare equal when
/// both match, and print as width, x, height, e.g. 1920x1080.
/// </summary>
public struct CustomResolution {
    public CustomResolution(int width, int height) : this() {
        this.width = width;
        this.height = height;
    }
    /// <summary>
    /// Copies only width and height from the Resolution.
    /// </summary>
    public CustomResolution(UnityEngine.Resolution res) : this() {
        width = res.width;
        height = res.height;
    }
    public int height {
        get;
        set;
    }
    public int width {
        get;
        set;
    }
    public UnityEngine.Resolution GetResolution() {
        return new UnityEngine.Resolution { width = width, height = height };
    }
    public override bool Equals(object obj) {
        // Null or any other type returns false.
        if (obj is CustomResolution) {
            CustomResolution other = (CustomResolution)obj;
            return width == other.width && height == other.height;
        }
        return false;
    }
    public override int GetHashCode() {
        return base.GetHashCode();
    }
    public override string ToString() {
        return width + "x" + height;
    }
}
