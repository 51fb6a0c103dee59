namespace Core.Com {
  public interface IGlobalAssetUser {
    IGlobalAssets GlobalAssets { get; set; }
  }
}
