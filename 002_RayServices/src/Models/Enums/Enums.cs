using System.ComponentModel;

namespace Ray.Models.Enums
{
    /// <summary>
    /// Keys of the values that screens hand on to each other in an Intent.
    /// </summary>
    public enum Extras
    {
        Id,
        Template,
        DateToday,
        NewsCoverImage,
        PrintEditionCategoryId,
        PrintEditionCategoryName,
        urlExtra,
        titleProg,
        titleRadio
    }

    /// <summary>
    /// Template1 rows come from the home list and Template2 rows from a category list; the detail
    /// screen calls the first one TypeOne.
    /// </summary>
    public enum NewsListTemplate
    {
        Template1,
        Template2,
        TypeOne = Template1
    }

    public enum ModalType
    {
        rating,
        exit,
        Custom,
        Notification,
        Success,
        Error,
        Option2
    }

    public enum Sex
    {
        Male = 1,
        Female = 2,
        NoAppliable = 3
    }

    /// <summary>
    /// Each check of the registration form; the description is the tooltip shown when it fails.
    /// </summary>
    public enum ValidateFieldEnum
    {
        [Description("Ingresa tu nombre")]
        FirstName = 1,
        [Description("Ingresa tu apellido")]
        LasteName,
        [Description("Ingresa un correo electrónico válido")]
        Email,
        [Description("Ingresa una contraseña")]
        Password,
        [Description("Confirma tu contraseña")]
        PasswordConfirm,
        [Description("La contraseña debe tener de 6 a 12 caracteres, con una minúscula, una mayúscula, un número y un símbolo")]
        PasswordValidaton,
        [Description("Las contraseñas no coinciden")]
        PasswordMatch
    }

    public enum SharedPreferencesKey
    {
        Topics,
        NotificationsActivated,
        weatherKey
    }

    public enum PhotoViewTagStatus
    {
        TatusBarToHide,
        TatusBarToShow
    }
}
