using FB;
using Facebook;

namespace Facebook
{
    /// <summary>
    ///  Facebook Loader that loads the IOS facebook system.
    /// </summary>
    public class IOSFacebookLoader : CompiledFacebookLoader {
        protected override IFacebook fb {
            get {
                return FBComponentFactory.GetComponent<IOSFacebook>();
            }
        }
    }
}
