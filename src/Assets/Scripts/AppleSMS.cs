/*
 * Declares an empty component whose only behaviour comes from deriving SingletonScript<AppleSMS>.
 */
using UnityEngine;

public class AppleSMS : SingletonScript<AppleSMS> {}
