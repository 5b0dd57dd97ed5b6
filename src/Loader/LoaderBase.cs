using UnityEngine;

namespace Loader
{
    /// <summary>
    /// A loader bound to a page: it raises the page's events and uses the page's camera.
    /// </summary>
    public class LoaderBase : MonoBehaviour
    {
        protected BasePage m_Page;
        protected Camera m_Camera;

        public virtual void Init(BasePage page, Camera camera)
        {
            m_Page = page;
            m_Camera = camera;
        }

        public Camera getCamera()
        {
            return m_Camera;
        }

        /// <summary>
        /// Raises the event on the page this loader works for.
        /// </summary>
        protected void raise(UICoreEventTag tag, UICoreEventParam param)
        {
            if (m_Page != null)
            {
                m_Page.OnEvent(tag, param);
            }
        }
    }
}
