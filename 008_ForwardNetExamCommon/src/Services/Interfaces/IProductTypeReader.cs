using Forward.NetExam.Common.Enums;

namespace Forward.NetExam.Common.Services.Interfaces {
    /// <summary>
    /// Интерфейс чтения типа продукта: АИ/АIII.
    /// </summary>
    public interface IProductTypeReader {
        /// <summary>
        /// Получение типа продукта.
        /// </summary>
        /// <returns></returns>
        EProductType GetProductType();
    }
}
