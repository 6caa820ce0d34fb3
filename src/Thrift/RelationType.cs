/*
 * Names two relation kinds, valued 1 and 2; none is 0.
 */
namespace Thrift
{
  public enum RelationType
  {
    NotMentionedInAnyList = 1,
    NotFriend = 2,
  }
}
