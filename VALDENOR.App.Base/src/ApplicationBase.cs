/*
 * Gives plug-in applications a default IApplication implementation: plain backing fields for
 * index, name and both images, Enable fixed to true, and empty Open and FactoryRestore bodies that
 * subclasses override as needed.
 */
using System;

using System.Drawing;

using SelreFen.Application.Core;

namespace VALDENOR.App.Base
{
    public abstract class ApplicationBase : IApplication
    {
        private int _Index = 0;
        public virtual int Index
        {
            get { return _Index; }
            set { _Index = value; }
        }

        private string appName;
        public virtual string AppName
        {
            get { return appName; }
            set { appName = value; }
        }

        private Image image;
        public virtual Image AppImage
        {
            get { return image; }
            set { image = value; }
        }

        private Image activeImage;
        public virtual Image AppActiveImage
        {
            get { return activeImage; }
            set { activeImage = value; }
        }

        /// <summary>
        /// Returning true means a subclass that does not override this is always kept by the loader
        /// once instantiated.
        /// </summary>
        public virtual bool Enable
        {
            get { return true; }
        }

        public virtual void Open()
        { }

        public virtual void FactoryRestore(Roles role)
        { }
    }
}
