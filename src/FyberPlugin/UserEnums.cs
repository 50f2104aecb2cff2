/*
 * Enumerations of user profile values: connection type, education, ethnicity, gender, marital
 * status and sexual orientation. None of them sets explicit values, so each member is numbered
 * from zero in declaration order, and reordering members changes their numbers.
 */
namespace FyberPlugin
{
    public enum UserConnection
    {
        wifi,
        three_g
    }

    public enum UserEducation
    {
        other,
        none,
        high_school,
        in_college,
        some_college,
        associates,
        bachelors,
        masters,
        doctorate
    }

    public enum UserEthnicity
    {
        asian,
        black,
        hispanic,
        indian,
        middle_eastern,
        native_american,
        pacific_islander,
        white,
        other
    }

    public enum UserGender
    {
        male,
        female,
        other
    }

    public enum UserMaritalStatus
    {
        single,
        relationship,
        married,
        divorced,
        engaged
    }

    public enum UserSexualOrientation
    {
        straight,
        bisexual,
        gay,
        unknown
    }
}
