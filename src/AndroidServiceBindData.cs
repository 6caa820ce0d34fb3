/// <summary>
/// Settable holder for three strings: a bind URL, a package URL and a base64-encoded public key.
/// </summary>
internal class AndroidServiceBindData
{
  public string bindURL { get; set; }

  public string packageURL { get; set; }

  public string base64EncodedPublicKey { get; set; }
}
