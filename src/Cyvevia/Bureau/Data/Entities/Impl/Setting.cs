namespace Cyvevia.Bureau.Data.Entities.Impl
{
    /// <summary>
    /// A stored setting: the bureau's when AdministratorFk is null, else that administrator's.
    /// </summary>
    public class Setting
    {
        public int Id { get; set; }
        public int? AdministratorFk { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
