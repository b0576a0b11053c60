/// <summary>
/// A security camera the editor places.
/// </summary>
public class SecurityCamera : Security {
}
