/* Stand-in for KGFMessageList of the KGF package: the result type of a validation, named by the
 * KGFIValidator interface. */
public class KGFMessageList
{
}
