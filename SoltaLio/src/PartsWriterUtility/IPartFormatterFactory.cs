/*
 * Marks a factory of part formatters. PartFormatterFactory.getPartFormatter is static, so the
 * interface has no members.
 */
namespace SoltaLio.PartsWriterUtility {
    interface IPartFormatterFactory {
    }
}
