namespace TelmeNia.Print3d.SQLite;

/// <summary>A customer (a company or a person) with addresses, e-mail addresses and phone numbers.</summary>
[Table("Customers")]
public partial class Customer3d : Entity3d, IDeletable
{
    /// <summary>The customer number.</summary>
    [ObservableProperty] public partial string CustomerId { get; set; } = string.Empty;
    /// <summary>The company name, or the first name of a person.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(FullName))] public partial string? Name { get; set; }
    [ObservableProperty, NotifyPropertyChangedFor(nameof(FullName))] public partial string? LastName { get; set; }
    [ObservableProperty, NotifyPropertyChangedFor(nameof(FullName))] public partial bool IsCompany { get; set; }
    [ObservableProperty] public partial string Salutation { get; set; } = string.Empty;
    [ObservableProperty] public partial string VAT { get; set; } = string.Empty;
    /// <summary>The service the customer was imported from, if any.</summary>
    [ObservableProperty] public partial string? Handler { get; set; }
    [ObservableProperty, Ignore] public partial List<Address> Addresses { get; set; } = [];
    [ObservableProperty, Ignore] public partial List<Email> EmailAddresses { get; set; } = [];
    [ObservableProperty, Ignore] public partial List<PhoneNumber> PhoneNumbers { get; set; } = [];
    [ObservableProperty, Ignore] public partial ContactPerson? ContactPerson { get; set; }
    [ObservableProperty] public partial bool IsDeleted { get; set; }

    /// <summary>The company name, or first and last name of a person.</summary>
    public string FullName => IsCompany ? Name ?? string.Empty : $"{Name} {LastName}".Trim();
}

public partial class Address : ObservableObject
{
    [ObservableProperty] public partial string? Street { get; set; }
    [ObservableProperty] public partial string? Supplement { get; set; }
    [ObservableProperty] public partial string? Zip { get; set; }
    [ObservableProperty] public partial string? City { get; set; }
    [ObservableProperty] public partial string? CountryCode { get; set; }
}

/// <summary>The person to contact at a customer.</summary>
public partial class ContactPerson : ObservableObject
{
    [ObservableProperty] public partial string Salutation { get; set; } = string.Empty;
    [ObservableProperty] public partial string FirstName { get; set; } = string.Empty;
    [ObservableProperty] public partial string LastName { get; set; } = string.Empty;
    [ObservableProperty] public partial string Email { get; set; } = string.Empty;
    [ObservableProperty] public partial string PhoneNumber { get; set; } = string.Empty;
}

public partial class Email : ObservableObject
{
    [ObservableProperty] public partial string EmailAddress { get; set; } = string.Empty;
}

public partial class PhoneNumber : ObservableObject
{
    [ObservableProperty] public partial string Phone { get; set; } = string.Empty;
}

/// <summary>A fixed addition the app lists beside the calculations.</summary>
public partial class CustomAddition : Entity3d;
