-- Schema and seed rows of the notification data store. DataAccess runs this script once, on a
-- database whose user_version is still 0.
BEGIN;

CREATE TABLE AppSetting (Name TEXT PRIMARY KEY, Value TEXT);

CREATE TABLE Feature (
    Name TEXT PRIMARY KEY,
    IsAvailable INTEGER NOT NULL,
    IsAllowedForAdmin INTEGER NOT NULL,
    IsAllowedForNonAdmin INTEGER NOT NULL);

CREATE TABLE NotificationType (
    TypeId INTEGER PRIMARY KEY,
    Name TEXT NOT NULL UNIQUE,
    TitleId TEXT,
    DescriptionID TEXT,
    ButtonId TEXT,
    SubTextId TEXT,
    HeroicImageFileName TEXT,
    Priority INTEGER NOT NULL,
    SnoozingDuration INTEGER NOT NULL,
    PersistanceDuration INTEGER NOT NULL,
    ToastDuration INTEGER NOT NULL,
    IsShowTakeOverNotification INTEGER NOT NULL,
    IsFromPcDr INTEGER NOT NULL);

CREATE TABLE NotificationQueue (
    QueueId INTEGER PRIMARY KEY AUTOINCREMENT,
    Name TEXT NOT NULL REFERENCES NotificationType (Name),
    Status TEXT NOT NULL,
    IsShownToUser INTEGER NOT NULL,
    SessionId TEXT NOT NULL,
    ModifiedDate TEXT NOT NULL);

-- Filled by other parts of the product; only read here.
CREATE TABLE DeviceDetails (
    ServiceTag TEXT,
    Model TEXT,
    Version TEXT,
    OperatingSystem TEXT,
    ServicePack TEXT,
    EditionID TEXT,
    OSArchitecture TEXT,
    BiosVersion TEXT,
    CompleteOSName TEXT);

CREATE TABLE Warranty (DisplayName TEXT, ExpiryDate TEXT);

-- A lower Priority wins against the notification on screen. A PersistanceDuration of 1 or more
-- keeps the entry open after it is shown.
INSERT INTO NotificationType (TypeId, Name, TitleId, DescriptionID, ButtonId, SubTextId, HeroicImageFileName, Priority, SnoozingDuration, PersistanceDuration, ToastDuration, IsShowTakeOverNotification, IsFromPcDr) VALUES
    (1, 'WarrantyStatus', 'WarrantyStatus_Title', 'WarrantyStatus_Description', 'NA', 'NA', 'WarrantyStatus.png', 5, 1440, 0, 25, 0, 0),
    (2, 'InciPredictive1', 'InciPredictive1_Title', 'InciPredictive1_Description', 'NA', 'NA', 'InciPredictive.png', 1, 240, 7, 25, 1, 0),
    (3, 'InciPredictive2', 'InciPredictive2_Title', 'InciPredictive2_Description', 'NA', 'NA', 'InciPredictive.png', 2, 240, 7, 25, 0, 0),
    (4, 'InciPredictive3', 'InciPredictive3_Title', 'InciPredictive3_Description', 'NA', 'NA', 'InciPredictive.png', 3, 240, 7, 25, 0, 0),
    (5, 'InciPredictive4', 'InciPredictive4_Title', 'InciPredictive4_Description', 'NA', 'NA', 'InciPredictive.png', 4, 240, 7, 25, 0, 0);

INSERT INTO Feature (Name, IsAvailable, IsAllowedForAdmin, IsAllowedForNonAdmin) VALUES
    ('WarrantyStatusNotification', 1, 1, 1),
    ('InciPredictiveNotification', 1, 1, 1),
    ('PcdrNotification', 1, 1, 1);

PRAGMA user_version = 1;

COMMIT;
