#region Using directives

using System.Windows;

using System.Drawing;

#endregion

namespace LorvaTia.Shared.WPF
{

    /// <summary>
    /// Класс параметров прикрепления WPF окон
    /// </summary>
    public class DockWpfWindowParams
    {

        /// <summary>
        /// Окно, которое требуется прикрепить
        /// </summary>
        public Window WpfWindow { get; set; }

        /// <summary>
        /// Отступы, которые учитываются при вычислении прикрепления
        /// (напрмиер, отступы тени вокруг окна)
        /// </summary>
        public Rectangle MarginShadow
        {
            get { return m_marginShadow; }
            set { m_marginShadow = value; }
        }
        /// <summary>
        /// Defaults to an all-zero rectangle, so no shadow margin is allowed for until one is set.
        /// This is a System.Drawing rectangle rather than a WPF type, so its values are whole
        /// numbers.
        /// </summary>
        private Rectangle m_marginShadow = new Rectangle(0, 0, 0, 0);


        /// <summary>
        /// Флаг автоматического прикрепления окна к краю экрана
        /// </summary>
        public bool DockToScreen
        {
            get { return m_dockToScreen; }
            set { m_dockToScreen = value; }
        }
        /// <summary>
        /// Screen-edge docking starts on, as do docking on resize and on move.
        /// </summary>
        private bool m_dockToScreen = true;


        /// <summary>
        /// Флаг автоматического прикрепления окна к краю иного окна
        /// </summary>
        public bool DockToOther
        {
            get { return m_dockToOther; }
            set { m_dockToOther = value; }
        }
        /// <summary>
        /// Docking to other windows is the only option that starts off; it must be turned on
        /// explicitly.
        /// </summary>
        private bool m_dockToOther = false;


        /// <summary>
        /// Флаг автоматического прикрепления окна при изменении его размера
        /// </summary>
        public bool DockOnResize
        {
            get { return m_dockOnResize; }
            set { m_dockOnResize = value; }
        }
        private bool m_dockOnResize = true;


        /// <summary>
        /// Флаг автоматического прикрепления окна при перетаскивании
        /// </summary>
        public bool DockOnMove
        {
            get { return m_dockOnMove; }
            set { m_dockOnMove = value; }
        }
        private bool m_dockOnMove = true;

    }
}
