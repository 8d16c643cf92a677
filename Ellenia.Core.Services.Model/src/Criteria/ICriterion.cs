namespace Ellenia.Core.Services.Model.Criteria
{
  /// <summary>
  /// Marker of a filter criterion; CriteriaBuilder turns each kind into its NHibernate form.
  /// </summary>
  public interface ICriterion
  {
  }
}
