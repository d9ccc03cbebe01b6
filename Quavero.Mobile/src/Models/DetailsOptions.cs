namespace Quavero.Mobile.Models
{
    /// <summary>
    /// Init argument of a details page showing Entity in the context of RelatedEntity.
    /// </summary>
    public class DetailsOptions<TEntity, TRelated>
    {
        public TEntity Entity { get; set; }

        public TRelated RelatedEntity { get; set; }

        public bool CanEdit { get; set; }
    }
}
