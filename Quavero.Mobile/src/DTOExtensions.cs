using System.Linq;
using System.Reflection;
using Quavero.DTO.Responses;
using Quavero.Res;
using Xamarin.Forms;

namespace Quavero.Mobile
{
    public static class DTOExtensions
    {
        /// <summary>
        ///     Just merges all the properties of a model synchronously, doesn't make sense to do this in an asynchronous way
        ///     Meant only to be used for DataContract transition models to other DataContract models of the same type.
        /// </summary>
        /// <param name="originalModel"></param>
        /// <param name="updatedModel"></param>
        /// <typeparam name="T"></typeparam>
        public static void MergeProperties<T>(this T originalModel, T updatedModel) where T : class, IDTO
        {
            // If either model is null, the original is left untouched.
            if (originalModel == null)
            {
                return;
            }

            if (updatedModel == null)
            {
                return;
            }

            // Properties come from the original's runtime type, so updatedModel must be that type
            // or derive from it, or GetValue throws. Every writable property is copied, including
            // nulls and non-public setters.
            System.Reflection.PropertyInfo[] properties = originalModel.GetType().GetRuntimeProperties().Where(p => p.CanWrite).ToArray();

            foreach (System.Reflection.PropertyInfo property in properties)
            {
                var getVal = property.GetValue(updatedModel);
                property.SetValue(originalModel, getVal);
            }
        }
    }
}
