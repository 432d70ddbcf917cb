/*
 * Dialog for editing the client's connection settings: server name, port and workplace number. The
 * Ok button and the connection test both run Validate first, then commit the bound edits through
 * bindGroup. Ok then saves the settings and closes the window. The test instead opens and closes
 * the service client once and shows the outcome in green or red. All captions come from the
 * language table, with Russian fallbacks.
 */
using System;
using System.ServiceModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using NetExamClient.Service;

namespace NetExamClient.Settings
{
    /// <summary>
    /// Логика взаимодействия для ServiceSettingsForm.xaml
    /// </summary>
    public partial class ServiceSettingsForm : Window
    {
        public ServiceSettingsForm()
        {
            // The resource is added before InitializeComponent, so it already exists while the
            // XAML is being loaded.
            Resources.Add("ServiceSettingsForm.ConnectionEstablished", Forward.NetExam.Shared.Language.Instance.Get("ServiceSettingsForm.ConnectionEstablished", "Подключение установлено"));
            this.InitializeComponent();

            //Языковые строки
            this.txNumber.Text = Forward.NetExam.Shared.Language.Instance.Get("ServiceSettingsForm.Servername", "Имя или сетевой адрес сервера:");
            this.txPort.Text = Forward.NetExam.Shared.Language.Instance.Get("ServiceSettingsForm.Port", "Порт:");
            this.txNumberplace.Text = Forward.NetExam.Shared.Language.Instance.Get("ServiceSettingsForm.Numberplace", "Номер рабочего места:");
            this.tbTestResult.Text = Forward.NetExam.Shared.Language.Instance.Get("ServiceSettingsForm.TestResult", "Для проверки подключения нажмите на кнопку «Проверка подключения»");
            this.btBtnTryConnect.Content = Forward.NetExam.Shared.Language.Instance.Get("ServiceSettingsForm.Btn", "Проверка подключения");
            this.txSetup.Text = Forward.NetExam.Shared.Language.Instance.Get("ServiceSettingsForm.Setup", "Настройки клиента");
            this.btOk.Content = Forward.NetExam.Shared.Language.Instance.Get("ServiceSettingsForm.Ok", "Ok");
            this.btCancel.Content = Forward.NetExam.Shared.Language.Instance.Get("ServiceSettingsForm.Cancel", "Отмена");

            // The dialog reuses the main window's title rather than a translated caption of its
            // own.
            this.Title = MainWindow.MainWindowTitle;
        }

        /// <summary>
        /// Проверка заполненности всех полей формы
        /// </summary>
        /// <returns>True - все поля заполнены; False - если хотя бы одно поле не заполнено</returns>
        private bool Validate()
        {
            // Checks run in a fixed order, and only the first failing field is reported. A blank
            // server name stops validation before the numbers are looked at.
            if (string.IsNullOrWhiteSpace(tbServerName.Text))
            {
                MsgWindow.Show(this, Forward.NetExam.Shared.Language.Instance.Get("ServiceSettingsForm.Number", "Введите имя сервера."), string.Empty, MsgWindowType.Informaton);
                return false;
            }

            // The workplace number must parse as an integer of at least 1. For example, "0", "-3"
            // and "abc" are all rejected, while "5" passes.
            if (!int.TryParse(tbWorkPlaceNum.Text, out int number) || int.Parse(tbWorkPlaceNum.Text) < 1)
            {
                MsgWindow.Show(this, string.Format(Forward.NetExam.Shared.Language.Instance.Get("ServiceSettingsForm.OneTwo", "Номер рабочего места введен неверно. Введите значение от 1 до максимально допустимого для вашей лицензии.")), string.Empty, MsgWindowType.Informaton);
                return false;
            }

            // The port is only checked for parsing as an integer. No range is applied here.
            if (!int.TryParse(tbPort.Text, out number))
            {
                MsgWindow.Show(this, Forward.NetExam.Shared.Language.Instance.Get("ServiceSettingsForm.WrongPort", "Номер порта введен неверно."), string.Empty, MsgWindowType.Informaton);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Нажатие кнопки Ok
        /// </summary>
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!Validate()) { return; }

            // The bound values are committed only after validation passes, so a rejected form
            // leaves the settings object unchanged.
            bindGroup.CommitEdit();
            ServiceSettings.Current.SaveSettings();
            Close();

        }

        private void BtnTryConnect(object sender, RoutedEventArgs e)
        {
            if (!Validate()) { return; }

            // Edits are committed without calling SaveSettings, so the test runs on the values
            // currently in the form without writing them out.
            bindGroup.CommitEdit();

            try
            {
                NetExamClient.Service.SrvClient.Open();

                // The success text is set before Close is called. If Close throws, the catch block
                // replaces this text and turns it red.
                tbTestResult.Text = Forward.NetExam.Shared.Language.Instance.Get("ServiceSettingsForm.Connected", "Подключение установлено");

                if (NetExamClient.Service.SrvClient.IsOpen)
                    NetExamClient.Service.SrvClient.Close();

                // Green is applied only once the open and close calls have both finished without
                // an exception.
                tbTestResult.Foreground = Brushes.Green;
            }
            catch (Exception ex)
            {
                tbTestResult.Foreground = Brushes.Red;
                tbTestResult.Text = Forward.NetExam.Shared.Language.Instance.Get("ServiceSettingsForm.NoConnected", "Подключение не установлено: ") + ex.Message;
            }

        }

        /// <summary>
        /// Действие для кнопки x и Закрыть
        /// </summary>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging with the left mouse button on the border moves the window.
            this.DragMove();
        }
    }
}
